/*
 * Wraps a UI image that is backed by either a UITexture or a UISprite. Scripts can create it from
 * a texture, a sprite atlas or a card icon, swap its image, show or hide it, and tint it.
 * setGameObject picks the widget and seeds the script color from it. update keeps m_color and the
 * widget color in step: a game-side change is adopted, and script or animation changes are written
 * out. Creation loads asynchronously, and the callback builds a new owned object that stays hidden
 * until Show.
 */
using UnityEngine;

public class ScriptorVariableImage
: ScriptorVariableGameObject
{	// ImageリソースTexを扱うスクリプト変数
	public ScriptorVariableImage(GameObject val = null, bool independence = false)
	: base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override void update(float time)
	{
		if(!isValid())
			return;

		base.update(time);
		// With neither widget the color reads as white, and the writes at the end have no target.
		Vector4 cur_color = (m_tex != null) ? (Vector4)m_tex.color : (m_sprite != null) ? (Vector4)m_sprite.color : Color.white;
		if(!m_color.isAnim())
		{   // アニメーションしていない場合は、ゲーム側からパラメータが変化しているかのチェック
			// Equality with m_last_color means no script change is pending, so a different widget
			// color came from game code and is adopted instead of overwritten.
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

		if(m_color.getVector() != cur_color)
		{	// 現在値が異なったので値を反映して前回値を更新する
			if(m_tex != null)
				m_tex.color = m_color.getVector();
			else if(m_sprite != null)
				m_sprite.color = m_color.getVector();
			m_last_color = m_color.getVector();
		}
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return ScriptorVariableBase.TYPE.IMAGE;
	}

	/// <summary>
	/// The base isValid is used here because this class does not override it. A UITexture on the
	/// object wins. A sprite on the object is looked up only if there is no texture, and children
	/// are searched only in that case. If the object has its own sprite and a child has a texture,
	/// both are kept, and the texture is used because every color path checks m_tex first.
	/// </summary>
	public override void setGameObject(GameObject val)
	{	// オブジェクトを設定する
		base.setGameObject(val);
		if(!isValid())
			return;

		m_tex = m_val.GetComponent<UITexture>();
		if(m_tex == null)
			m_sprite = m_val.GetComponent<UISprite>();

		if(m_tex == null)
		{	// 自身にUITextureがなければ、
			// 子のUITextureを取得する
			m_tex = m_val.GetComponentInChildren<UITexture>();
			if(m_sprite == null)
				m_sprite = m_val.GetComponentInChildren<UISprite>();
		}

		// Seeding through setColor sets m_color and m_last_color equal, so the first update finds
		// nothing pending.
		setColor((m_tex != null) ? m_tex.color : (m_sprite != null) ? m_sprite.color : Color.white);
	}

	/// <summary>
	/// Returns true as soon as loading starts. The new object gets a UITexture with the
	/// Unlit/Transparent Colored shader, is scaled by tex_size, becomes owned and starts hidden.
	/// </summary>
	public bool create(string tex_name, Vector3 tex_size)
	{	// テクスチャ名からオブジェクトを作成する
		loadTex(tex_name, (Texture2D texture) =>
		{
			onLoadTex();
			if(texture == null)
				return;

			GameObject obj = new GameObject();
			UITexture tex = obj.AddComponent<UITexture>();
			tex.shader = Shader.Find("Unlit/Transparent Colored");
			tex.mainTexture = texture;
			obj.transform.localScale = tex_size;
			setGameObject(obj);
			m_independence = true;
			
			// 非表示にする
			obj.SetActive(false);
		});
		return true;
	}

	/// <summary>
	/// The atlas prefab is loaded as a GameObject and its UIAtlas is used. A null or empty tex_name
	/// leaves the sprite name unset.
	/// </summary>
	public bool createSprite(string atlas_name, string tex_name, Vector3 tex_size)
	{
		create2DObject(atlas_name, (GameObject atlas) =>
		{
			onCreateObject();
			if(atlas == null)
				return;

			GameObject obj = new GameObject();
			UISprite sprite = obj.AddComponent<UISprite>();
			sprite.atlas = atlas.GetComponent<UIAtlas>();
			if(!string.IsNullOrEmpty(tex_name))
				sprite.spriteName = tex_name;
			obj.transform.localScale = tex_size;
			setGameObject(obj);
			m_independence = true;

			// 非表示にする
			obj.SetActive(false);
		}, AssetBundleDef.RESOURCE_TYPE.GameObject);
		return true;
	}

	/// <summary>
	/// With a texture, the new image loads asynchronously and true is returned before it arrives.
	/// With a sprite, the name changes at once. Both paths resync m_color; false means there is no
	/// widget.
	/// </summary>
	public bool mod(string tex_name)
	{	// テクスチャの変更
		if(m_tex != null)
		{
			loadTex(tex_name, (Texture2D texture) =>
			{
				onLoadTex();
				if(texture == null)
					return;

				m_tex.mainTexture = texture;
				setColor(m_tex.color);
			});
			return true;
		}
		else if(m_sprite != null)
		{
			m_sprite.spriteName = tex_name;
			setColor(m_sprite.color);
			return true;
		}

		return false;
	}

	/// <summary>
	/// m_color is read back from the widget after assignment, so it matches what the widget holds.
	/// With neither widget nothing changes.
	/// </summary>
	public void setColor(Color color)
	{	// オブジェクトのカラーを設定する
		if(m_tex != null)
		{
			m_tex.color = color;
			m_color.setVector(m_tex.color);
			m_last_color = m_color.getVector();
		}
		else if(m_sprite != null)
		{
			m_sprite.color = color;
			m_color.setVector(m_sprite.color);
			m_last_color = m_color.getVector();
		}
	}

	public override ScriptorVariableBase getValue(string name)
	{
		if(name.CompareTo("Color") == 0)
		{
			if(!isValid())
				return null;

			return m_color;
		}
		return base.getValue(name);
	}

	public override bool execCommand(ScriptorBase scriptor, string cmd)
	{	// コマンド実行
		if(cmd.CompareTo("Create") == 0)
		{	// オブジェクト生成
			ScriptorVariableString tex_name = scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableVector3 tex_size = scriptor.popScriptValue<ScriptorVariableVector3>();
			if(tex_name == null || tex_size == null)
				return false;
			return create(tex_name.getString(), tex_size.getVector());
		}
		else if(cmd.CompareTo("CreateSprite") == 0)
		{	// オブジェクト生成
			ScriptorVariableString atlas_name = scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableString tex_name = scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableVector3 tex_size = scriptor.popScriptValue<ScriptorVariableVector3>();
			if(atlas_name == null || tex_name == null || tex_size == null)
				return false;
			return createSprite(atlas_name.getString(), tex_name.getString(), tex_size.getVector());
		}
		else if(cmd.CompareTo("CardCreate") == 0)
		{
			// Pops rarity, id, an optional aura flag (false when missing) and size. TextureMgr
			// turns the first three into the texture name. No isValid check is made, because a new
			// object is created.
			ScriptorVariableInt rarity = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt id = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt auraId = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableVector3 tex_size = scriptor.popScriptValue<ScriptorVariableVector3>();
			if(rarity == null || id == null || tex_size == null)
				return false;

			string tex_name = TextureMgr.getCardIconName(rarity.getInt(), id.getInt(), (auraId == null) ? false : auraId.getBool());
			return create(tex_name, tex_size.getVector());
		}
		else if(cmd.CompareTo("Mod") == 0)
		{	// テクスチャ変更
			if(!isValid())
				return false;

			ScriptorVariableString tex_name = scriptor.popScriptValue<ScriptorVariableString>();
			if(tex_name == null)
				return false;
			return mod(tex_name.getString());
		}
		else if(cmd.CompareTo("CardMod") == 0)
		{	// テクスチャ変更
			if(!isValid())
				return false;

			// Same argument order as CardCreate, without the size.
			ScriptorVariableInt rarity = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt id = scriptor.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt auraId = scriptor.popScriptValue<ScriptorVariableInt>();
			if(rarity == null || id == null)
				return false;

			string tex_name = TextureMgr.getCardIconName(rarity.getInt(), id.getInt(), (auraId == null) ? false : auraId.getBool());
			return mod(tex_name);
		}
		else if(cmd.CompareTo("Show") == 0)
		{	// 画像表示
			if(!isValid())
				return false;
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
		else if(cmd.CompareTo("Spot") == 0)
		{
			if(!isValid())
				return false;
			Color set_col = Color.white;
			setColor(set_col);
			m_color.setVector(set_col);
			m_last_color = set_col;
			return true;
		}
		else if(cmd.CompareTo("Shadow") == 0)
		{
			if(!isValid())
				return false;
			Color set_col = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			setColor(set_col);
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
	
	// UITexture
	private UITexture m_tex;
	// UISprite
	private UISprite m_sprite;

	/// <summary>
	/// Color last written to or adopted from the widget. A difference from m_color marks a pending
	/// script change.
	/// </summary>
	private Vector4  m_last_color;
	private ScriptorVariableVector4 m_color = new ScriptorVariableVector4();
}
