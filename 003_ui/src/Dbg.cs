/*
 * Static logging entry points used across the code, such as App's failure reports. Every body is
 * empty, so callers still build their message arguments, but nothing is written.
 */
using UnityEngine;

// デバック用クラス
// ログを出したい時は
// Dbg.Log("メッセージ");
// Dbg.LogError("エラー" + "メッセージ");
// みたいに使う
public sealed class Dbg
{
	public static void Log(object message)
	{
	}
	public static void LogError(object message)
	{
	}
	public static void LogWarning(object message)
	{
	}
	public static void LogException(object message)
	{
	}

	public static void LogProto(object message)
	{
	}
	
	public static void LogBattle(object message, bool is_warning = false)
	{
	}
	public static void LogBattleSV(object message)
	{
	}

	// スクリプトを実行してみたログを出す
	public static void LogScript(string script_name, object message, bool is_warning = false)
	{
	}
}
