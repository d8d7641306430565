/*
 * Wraps a UILabel so scripts can create one with a font and set its text directly, from a string
 * table or from a format string. Scripts can also set its line width and maximum line count.
 * setGameObject clears m_lbl before the lookup, so a failed set leaves the wrapper invalid instead
 * of pointing at an older label. Table and Fmt use all remaining script values as format
 * arguments.
 */
using UnityEngine;

// Labelオブジェクトを扱うスクリプト変数
public class ScriptorVariableLabel
: ScriptorVariableGameObject
{
	/// <summary>
	/// Create appends the script-given font name to this prefix to form the asset path.
	/// </summary>
	private static readonly string	FONT_DIRECTORY_PATH				= "03_UI_Assets/Font/";

	public ScriptorVariableLabel(GameObject val = null, bool independence = false)
	: base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override bool isValid()
	{	// 有効なデータか取得する
		return (base.isValid() && m_lbl != null);
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.LABEL;
	}

	public override void setGameObject(GameObject val)
	{	// オブジェクトを設定する
		base.setGameObject(val);
		m_lbl = null;
		if(!base.isValid())
			return;
		m_lbl = m_val.GetComponent<UILabel>();
	}

	public bool setText(string text)
	{	// テキストを更新
		if(!isValid())
			return false;

		m_lbl.text = text;

		return true;
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		if(cmd.CompareTo("Create") == 0)
		{	// オブジェクト生成
			ScriptorVariableString lbl_name = scriptor.popScriptValue<ScriptorVariableString>();
			if(lbl_name == null)
				return false;
			// The script name is both the asset name and the file under the font directory. The
			// label object is built only after the font loads and becomes owned. It is not hidden,
			// unlike the image wrappers.
			create2DObject(lbl_name.getString(), FONT_DIRECTORY_PATH + lbl_name.getString(), (GameObject font_obj) =>
			{
				onCreateObject();
				if(font_obj == null)
					return;

				GameObject obj = new GameObject();
				obj.AddComponent<UILabel>();
				setGameObject(obj);
				m_independence = true;

				m_lbl.font = font_obj.GetComponent<UIFont>();
			}, AssetBundleDef.RESOURCE_TYPE.Font);
			return true;
		}
		if(cmd.CompareTo("Set") == 0)
		{	// テキスト設定
			if(!isValid())
				return false;
			// Accepts a value of any type and uses its string form.
			ScriptorVariableBase text = scriptor.popScriptValue();
			if(text == null)
				return false;
			return setText(text.getString());
		}
		else if(cmd.CompareTo("Table") == 0)
		{	// テーブルからのテキスト設定
			if(!isValid())
				return false;

			ScriptorVariableNumber table_id = scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber col = scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber row = scriptor.popScriptValue<ScriptorVariableNumber>();

			if(table_id == null || col == null || row == null)
				return false;

			// Pops values until none remain. INT and FLOAT keep their numeric type so numeric
			// format specifiers still apply, and everything else is passed as a string. Example:
			// popped 3 and 1.5 become the arguments 3 and 1.5f.
			System.Collections.Generic.List<object> val = new System.Collections.Generic.List<object>();
			while(true)
			{	// 登録されているパラメータを取得する
				ScriptorVariableBase var_num = scriptor.popScriptValue();
				if(var_num == null)
					break;
				if(var_num.getType() == TYPE.INT)
					val.Add(((ScriptorVariableNumber)var_num).getInt());
				else if(var_num.getType() == TYPE.FLOAT)
					val.Add(((ScriptorVariableNumber)var_num).getFloat());
				else
					val.Add(var_num.getString());
			}

			return setText(StrTable.format(table_id.getInt(), col.getInt(), row.getInt(), val.ToArray()));
		}
		else if(cmd.CompareTo("Fmt") == 0)
		{	// フォーマットからのテキスト設定
			if(!isValid())
				return false;

			ScriptorVariableString fmt = scriptor.popScriptValue<ScriptorVariableString>();
			if(fmt == null)
				return false;

			// Collects arguments the same way as Table. string.Format throws FormatException if
			// the format refers to more arguments than were popped.
			System.Collections.Generic.List<object> val = new System.Collections.Generic.List<object>();
			while(true)
			{	// 登録されているパラメータを取得する
				ScriptorVariableBase var_num = scriptor.popScriptValue();
				if(var_num == null)
					break;
				if(var_num.getType() == TYPE.INT)
					val.Add(((ScriptorVariableNumber)var_num).getInt());
				else if(var_num.getType() == TYPE.FLOAT)
					val.Add(((ScriptorVariableNumber)var_num).getFloat());
				else
					val.Add(var_num.getString());
			}

			return setText(string.Format(fmt.getString(), val.ToArray()));
		}
		else if(cmd.CompareTo("SetLineWidth") == 0)
		{	// ラベルの折り返し文字数設定
			if(!isValid())
				return false;

			ScriptorVariableInt val = scriptor.popScriptValue<ScriptorVariableInt>();
			if(val == null)
				return false;
			m_lbl.lineWidth = val.getInt();
			return true;
		}
		else if(cmd.CompareTo("SetMaxLineCount") == 0)
		{	// ラベルの最大行数設定
			if(!isValid())
				return false;

			ScriptorVariableInt val = scriptor.popScriptValue<ScriptorVariableInt>();
			if(val == null)
				return false;
			m_lbl.maxLineCount = val.getInt();
			return true;
		}

		return base.execCommand(scriptor, cmd);
	}

	// UILabel
	private UILabel m_lbl;
}
