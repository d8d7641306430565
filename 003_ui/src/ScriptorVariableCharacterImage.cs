/*
 * Wraps a story character object so scripts can drive it. setGameObject finds the
 * ui.story.CharacterImage component and wraps its body, face and emotion-icon children as
 * ScriptorVariableImage instances, which getValue hands out by name. update keeps the script-side
 * color and the component's color in step, advances the color animation and updates the three
 * child images. Commands create one of three character prefabs, show or hide it, change the
 * character, face or emotion, or apply a fixed tint.
 */
using UnityEngine;
using System;

public class ScriptorVariableCharacterImage
: ScriptorVariableGameObject
{	// CharacterImageリソースTexを扱うスクリプト変数
	/// <summary>
	/// The base gets null and this override of setGameObject is then called, so the component and
	/// child wrappers are built here; independence is stored last.
	/// </summary>
	public ScriptorVariableCharacterImage(GameObject val = null, bool independence = false)
	: base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override bool isValid()
	{	// 有効なデータか取得する
		return (base.isValid() && m_chr_img != null);
	}

	/// <summary>
	/// When no color animation runs and m_color still equals the last written value, a differing
	/// component color counts as a game-side change and is adopted. Otherwise a pending script
	/// value or animation step is written out at the end. Example: the script last wrote white and
	/// game code sets gray, so m_color becomes gray and nothing is written back.
	/// </summary>
	public override void update(float time)
	{
		if(!isValid())
			return;

		base.update(time);
		// Read once, before any step, so the final comparison writes only values that differ from
		// what the component already shows.
		Vector4 cur_color = (Vector4)m_chr_img.color;
		if(!m_color.isAnim())
		{   // アニメーションしていない場合は、ゲーム側からパラメータが変化しているかのチェック
			// If m_color differs from m_last_color, the script has set a value that is not yet
			// written, so the component's color is not adopted and the script value wins.
			if(m_color.getVector() == m_last_color)
			{	// スクリプト上と現在のオブジェクトのパラメータに差があるか
				if(m_color.getVector() != cur_color)
				{	// スクリプト上と現在のオブジェクトに差がある場合は
					// ゲーム側がオブジェクトのパラメータを変更したとみなして、ゲーム側パラメータに合わせる
					m_color.setVector(cur_color);
					m_last_color = m_color.getVector();
				}	// else : 値が同じなので同期済み
			}
		}

		if(m_color.isAnim())
		{	// アニメーション対象なのでアニメーション更新
			m_color.update(time);
		}

		if(m_chrbase_img != null)
			m_chrbase_img.update(time);

		if(m_chrface_img != null)
			m_chrface_img.update(time);

		if(m_em_img != null)
			m_em_img.update(time);

		if(m_color.getVector() != cur_color)
		{	// 現在値が異なったので値を反映して前回値を更新する
			m_chr_img.setColor(m_color.getVector());
			m_last_color = m_color.getVector();
		}
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.CHARCTER;
	}

	/// <summary>
	/// The base isValid is used because this class's isValid stays false until m_chr_img is set.
	/// chr_img, face_img and em_icon must be assigned on the component, since their gameObject is
	/// read without a check.
	/// </summary>
	public override void setGameObject(GameObject val)
	{	// オブジェクトを設定する
		base.setGameObject(val);
		if(!base.isValid())
			return;

		m_chr_img = m_val.GetComponent<ui.story.CharacterImage>();
		m_chrbase_img = new ScriptorVariableImage(m_chr_img.chr_img.gameObject);
		m_chrface_img = new ScriptorVariableImage(m_chr_img.face_img.gameObject);
		m_em_img = new ScriptorVariableImage(m_chr_img.em_icon.gameObject);
	}

	public override ScriptorVariableBase getValue(string name)
	{
		if(name.CompareTo("chr_img") == 0)
		{	// キャラクター画像
			if(!isValid())
				return null;
			return m_chrbase_img;
		}
		else if(name.CompareTo("face_img") == 0)
		{	// 表情画像
			if(!isValid())
				return null;
			return m_chrface_img;
		}
		else if(name.CompareTo("em_icon") == 0)
		{
			if(!isValid())
				return null;
			return m_em_img;
		}
		else if(name.CompareTo("Color") == 0)
		{
			if(!isValid())
				return null;
			return m_color;
		}
		return base.getValue(name);
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		// The three Create commands differ only in prefab name and all parent to anchor B. In the
		// callback, onCreateObject runs even when the load failed. On success the object becomes
		// owned and starts hidden until Show.
		if(cmd.CompareTo("Create01") == 0)
		{	// キャラクター１のオブジェクト生成
			create2DObject("Story_Chr01", Global.getAnchor(Global.ANCHOR.B).transform, (GameObject obj) =>
			{
				onCreateObject();
				if(obj == null)
					return;

				setGameObject(obj);
				m_independence = true;

				// 非表示にする
				obj.SetActive(false);
			});
			return true;
		}
		else if(cmd.CompareTo("Create02") == 0)
		{	// キャラクター２のオブジェクト生成
			create2DObject("Story_Chr02", Global.getAnchor(Global.ANCHOR.B).transform, (GameObject obj) =>
			{
				onCreateObject();
				if(obj == null)
					return;

				setGameObject(obj);
				m_independence = true;

				// 非表示にする
				obj.SetActive(false);
			});
			return true;
		}
		else if(cmd.CompareTo("Create11") == 0)
		{	// キャラクター１１のオブジェクト生成
			create2DObject("Story_Chr11", Global.getAnchor(Global.ANCHOR.B).transform, (GameObject obj) =>
			{
				onCreateObject();
				if(obj == null)
					return;

				setGameObject(obj);
				m_independence = true;

				// 非表示にする
				obj.SetActive(false);
			});
			return true;
		}
		else if(cmd.CompareTo("Show") == 0)
		{	// 画像表示
			if(!isValid())
				return false;
			// update(0) writes any pending script color as soon as the object is visible.
			m_val.SetActive(true);
			update(0);
			return true;
		}
		else if(cmd.CompareTo("Hide") == 0)
		{	// 画像非表示
			if(!isValid())
				return false;
			m_val.SetActive(false);
			update(0);
			return true;
		}
		else if(cmd.CompareTo("SetChr") == 0)
		{	// キャラクター設定
			if(!isValid())
				return false;
			// Pops five integers in order: character id, chr_len, one-point id, face id, emotion
			// id. If any is missing, the command returns false and leaves the character unchanged.
			ScriptorVariableInt chr_id = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt chr_len = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt onepoint_id = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt face_id = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt em_id = scriptor.popScriptValue<ScriptorVariableInt>();
			if(chr_id == null || chr_len == null || onepoint_id == null || face_id == null || em_id == null)
				return false;
			m_chr_img.setChr(chr_id.getInt(), chr_len.getInt(), onepoint_id.getInt(), face_id.getInt(), em_id.getInt());
			return true;
		}
		else if(cmd.CompareTo("SetEm") == 0)
		{
			if(!isValid())
				return false;
			ScriptorVariableInt em_id = scriptor.popScriptValue<ScriptorVariableInt>();
			if(em_id == null)
				return false;
			m_chr_img.setEm(em_id.getInt());
			return true;
		}
		else if(cmd.CompareTo("Spot") == 0)
		{
			if(!isValid())
				return false;
			// Sets the component, m_color and m_last_color together, so the next update finds
			// nothing to adopt or write.
			Color set_col = Color.white;
			m_chr_img.setColor(set_col);
			m_color.setVector(set_col);
			m_last_color = set_col;
			return true;
		}
		else if(cmd.CompareTo("Shadow") == 0)
		{
			if(!isValid())
				return false;
			// Same as Spot, with opaque half-brightness gray.
			Color set_col = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			m_chr_img.setColor(set_col);
			m_color.setVector(set_col);
			m_last_color = set_col;
			return true;
		}
		return base.execCommand(scriptor, cmd);
	}

	public override bool isAnim()
	{
		return isValid() &&
			(base.isAnim() || m_color.isAnim());
	}

	public override bool isWait()
	{	// アニメーション対象かどうかを取得
		return isValid() && 
			(base.isWait() || m_color.isWait());
	}

	/// <summary>
	/// The base wait counts even when this wrapper is invalid. The loading flag is added only when
	/// it is valid.
	/// </summary>
	public override bool isWaitAsync()
	{
		return (base.isWaitAsync() || (isValid() && m_chr_img.is_chr_loading));
	}

	// CharacterImage
	private ui.story.CharacterImage m_chr_img;
	private ScriptorVariableImage m_chrbase_img;
	private ScriptorVariableImage m_chrface_img;
	private ScriptorVariableImage m_em_img;

	/// <summary>
	/// Color last written to or adopted from the component. m_color is compared against it to tell
	/// a script change from a game-side change.
	/// </summary>
	private Vector4  m_last_color;
	private ScriptorVariableVector4 m_color = new ScriptorVariableVector4();
}
