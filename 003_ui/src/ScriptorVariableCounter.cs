/*
 * Lets scripts set and read the number shown by a ui.common.NumberTipSpriteLong counter and get
 * its local position at a chosen pivot. Every value and command returns null or false until
 * setGameObject has found the component.
 */
using UnityEngine;

public class ScriptorVariableCounter
: ScriptorVariableGameObject
{	// カウンターオブジェクトを扱うスクリプト
	public ScriptorVariableCounter(GameObject val = null, bool independence = false)
	: base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override bool isValid()
	{	// 有効なデータか取得する
		return (base.isValid() && m_counter != null);
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.COUNTER;
	}

	public override void setGameObject(GameObject val)
	{	// オブジェクトを設定する
		base.setGameObject(val);
		if(!base.isValid())
			return;
		m_counter = m_val.GetComponent<ui.common.NumberTipSpriteLong>();
	}

	public override ScriptorVariableBase getValue(string name)
	{
		if(name.CompareTo("num") == 0)
		{	// 表示番号を取得
			if(!isValid())
				return null;
			// Returns a new wrapper built from paramNum, not a link to the counter.
			return new ScriptorVariableInt(m_counter.paramNum);
		}
		return base.getValue(name);
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		if(cmd.CompareTo("Set") == 0)
		{	// 番号設定
			if(!isValid())
				return false;
			ScriptorVariableNumber num = scriptor.popScriptValue<ScriptorVariableNumber>();
			if(num == null)
				return false;
			m_counter.paramNum = num.getInt();
			return true;
		}
		else if(cmd.CompareTo("GetPos") == 0)
		{	// オブジェクトの座標を取得
			if(!isValid())
				return false;
			ScriptorVariableString pivot_name = scriptor.popScriptValue<ScriptorVariableString>();
			if(pivot_name == null)
				return false;
			// "R" selects the right pivot and "L" the left; any other string uses the center. The
			// result is stored in the script variable counter_pos, not returned.
			UIWidget.Pivot pivot = UIWidget.Pivot.Center;
			if(pivot_name.getString() == "R")
				pivot = UIWidget.Pivot.Right;
			else if(pivot_name.getString() == "L")
				pivot = UIWidget.Pivot.Left;
			Vector3 pos = m_counter.getLocalPositionFromPivot(pivot);
			scriptor.setValue("counter_pos", new ScriptorVariableVector3(pos));
			return true;
		}

		return base.execCommand(scriptor, cmd);
	}
	
	// CounterObj
	private ui.common.NumberTipSpriteLong m_counter;
}
