/*
 * Wraps an effect object that scripts create from an asset and can tell to stop looping. Each
 * create method starts an asynchronous load and returns true at once. Its callback calls
 * onCreateFX and, on success, stores the object and leaves it inactive. The two Transform-taking
 * methods reparent the object themselves, while the anchor overload leaves placement to
 * create2DFX.
 */
using UnityEngine;

public class ScriptorVariableFx
: ScriptorVariableGameObject
{	// FXリソースを扱うスクリプト変数
	public ScriptorVariableFx(GameObject val = null)
	: base(null, false)
	{
		setGameObject(val);
	}

	public override void release()
	{
		m_val = null;	// FXオブジェクトは破棄せず参照のみ外す
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.FX;
	}

	/// <summary>
	/// A true return means only that the load was started; a failed load appears later as a null
	/// object in the callback.
	/// </summary>
	public bool create(string asset_name, float time, Transform parent)
	{	// FXリソースを指定アセットから生成
		create3DFX(asset_name, null, time, (GameObject obj) =>
		{
			onCreateFX();
			if(obj == null)
				return;

			GameObjectMgr.setTransform(ref obj, parent, true, true);
			setGameObject(obj);
			obj.SetActive(false);
		});
		return true;
	}
	
	public bool create2D(string asset_name, float time, Transform parent)
	{	// FXリソースを指定アセットから生成
		create2DFX(asset_name, (Transform)null, time, (GameObject obj) =>
		{
			onCreateFX();
			if(obj == null)
				return;

			GameObjectMgr.setTransform(ref obj, parent, true, true);
			setGameObject(obj);
			obj.SetActive(false);
		});
		return true;
	}

	/// <summary>
	/// Anchor and layer are passed to create2DFX, so this callback does not reparent the object.
	/// </summary>
	public bool create2D(string asset_name, float time, Global.ANCHOR anchor, Global.LAYER layer)
	{	// FXリソースを指定アセットから生成(2D)
		create2DFX(asset_name, anchor, layer, time, (GameObject obj) =>
		{
			onCreateFX();
			if(obj == null)
				return;

			setGameObject(obj);
			obj.SetActive(false);
		});
		return true;
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		if(cmd.CompareTo("Create") == 0)
		{	// オブジェクト生成
			// Pops the asset name and then an optional time that defaults to 0. The effect is
			// created with no parent.
			ScriptorVariableString ass_name = scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
			if(ass_name == null)
				return false;
			float t = (time == null) ? 0 : time.getFloat();
			return create(ass_name.getString(), t, null);
		}
		if(cmd.CompareTo("Create2D") == 0)
		{	// オブジェクト生成(2D)
			ScriptorVariableString ass_name = scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString anchor_name = scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableString layer_name = scriptor.popScriptValue<ScriptorVariableString>();
			if(ass_name == null)
				return false;

			float t = (time == null) ? 0 : time.getFloat();
			bool ret = false;
			// With no anchor name, the effect gets no parent. An unparseable anchor falls back to
			// C and an unparseable layer to FX_TOP. If no layer is given and the anchor object is
			// missing, the effect is also unparented.
			if(anchor_name == null)
			{	// コンテンツ
				ret = create2D(ass_name.getString(), t, (Transform)null);
			}
			else
			{	// アンカー
				Global.ANCHOR anchor = (Global.ANCHOR)Global.parseEnum(typeof(Global.ANCHOR), (anchor_name == null) ? "C" : anchor_name.getString(), "C");
				if(layer_name == null)
				{	// レイヤー指定がないので、アンカーのオブジェクトを親に設定する
					GameObject anchor_obj = Global.getAnchor(anchor);
					ret = create2D(ass_name.getString(), t, (anchor_obj == null) ? null : anchor_obj.transform);
				}
				else
				{	// レイヤー指定があるので、アンカーとレイヤーを指定して生成する
					Global.LAYER layer = (Global.LAYER)Global.parseEnum(typeof(Global.LAYER), (layer_name == null) ? "FX_TOP" : layer_name.getString(), "FX_TOP");
					ret = create2D(ass_name.getString(), t, anchor, layer);
				}
			}
			return ret;
		}
		else if(cmd.CompareTo("LoopEnd") == 0)
		{
			if(!isValid())
				return false;

			// An object without a zenderiaFX component is left as it is, and the command still
			// reports success.
			weltador.zenderiaFX fx = m_val.GetComponent<weltador.zenderiaFX>();
			if(fx != null)
				fx.LoopEnd = true;
			return true;
		}

		return base.execCommand(scriptor, cmd);
	}
}
