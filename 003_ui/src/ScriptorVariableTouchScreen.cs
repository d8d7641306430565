/*
 * Wraps a ui.common.TouchScreen so a script can show it and then wait on it. setGameObject
 * deactivates the object, and Show activates it and calls show.
 */
using UnityEngine;

public class ScriptorVariableTouchScreen
: ScriptorVariableGameObject
{	// タッチスクリーンを扱うスクリプト変数
	public ScriptorVariableTouchScreen(GameObject obj, bool independence = false)
	: base(null, false)
	{
		setGameObject(obj);
		m_independence = independence;
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.TOUCH_SCREEN;
	}

	public override void setGameObject(GameObject val)
	{	// オブジェクトを設定する
		base.setGameObject(val);
		if(!isValid())
			return;
		m_touchscreen = m_val.GetComponent<ui.common.TouchScreen>();

		// アクティブでない状態から始める
		m_val.SetActive(false);
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		if(cmd.CompareTo("Show") == 0)
		{	// 表示開始
			if(!isValid())
				return false;
			m_val.SetActive(true);
			m_touchscreen.show();
			return true;
		}
		else if(cmd.CompareTo("Close") == 0)
		{	// 表示終了
			if(!isValid())
				return false;
			m_touchscreen.close();
			return true;
		}

		return base.execCommand(scriptor, cmd);
	}

	public override bool isWait()
	{	// 待機するかの取得
		if(!isValid())
			return false;

		// An inactive object counts as waiting, so the wait ends only while the object is active
		// and is_touch_screen is false.
		if(!m_val.activeSelf)
			return true;

		return m_touchscreen.is_touch_screen;
	}
	
	// TouchScreenオブジェクト
	private ui.common.TouchScreen m_touchscreen;
}
