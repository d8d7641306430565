/*
 * Drives movie playback for scripts through the shared MoviePlayer_forMana singleton, not through
 * its own object. Play goes through Instance, while Stop, Pause and isWait use getInstance and
 * treat a missing player as failure or as nothing to wait for. release shuts down and deletes the
 * singleton before the base release.
 */
using UnityEngine;
using System;

public class ScriptorVariableMovie
: ScriptorVariableGameObject
{	// モービーオブジェクトを扱うスクリプト
	public ScriptorVariableMovie(GameObject val = null, bool independence = true)
	: base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override void release()
	{
		if(TSingleton<MoviePlayer_forMana>.getInstance != null)
		{
			TSingleton<MoviePlayer_forMana>.getInstance.release();
			TSingleton<MoviePlayer_forMana>.delete();
		}
		base.release();
    }

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.MOVIE;
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		if(cmd.CompareTo("Play") == 0)
		{   // 再生
			ScriptorVariableString name = scriptor.popScriptValue<ScriptorVariableString>();
			if(name == null)
				return false;
            TSingleton<MoviePlayer_forMana>.Instance.setPlayMovie(name.getString());
			return true;
		}
		if(cmd.CompareTo("Stop") == 0)
		{	// 停止
			MoviePlayer_forMana mov = TSingleton<MoviePlayer_forMana>.getInstance;
			if(mov == null)
				return false;
			mov.stop();
			return true;
		}
		if(cmd.CompareTo("Pause") == 0)
		{	// ポーズ
			MoviePlayer_forMana mov = TSingleton<MoviePlayer_forMana>.getInstance;
			if(mov == null)
				return false;

			// The pause flag arrives as an integer and is read as a bool.
			ScriptorVariableInt val = scriptor.popScriptValue<ScriptorVariableInt>();
			if(val == null)
				return false;

			mov.pause(val.getBool());
			return true;
		}

		return base.execCommand(scriptor, cmd);
	}

	public override bool isWait()
	{	// 待機するかの取得
		MoviePlayer_forMana mov = TSingleton<MoviePlayer_forMana>.getInstance;
		// Blocks only while a player exists and has not reached its end.
		return (mov != null && !mov.isEnd());
	}
}
