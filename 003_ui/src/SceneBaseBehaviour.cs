/*
 * Base class for scene prefab scripts. It loads companion scenes additively and merges all their
 * UI under one main UIRoot and UI camera. Awake makes sure App exists, folds any extra UIRoots
 * into the main one when this is the current scene, then collects the scene list through the
 * overridable registAddScenes and loads each entry, creating a holder object under the UI camera.
 * Start moves the camera children of each newly loaded scene's UIRoot into the matching holder and
 * applies each entry's active flag. The j-th extra UIRoot found is paired with the j-th list
 * entry. OnDestroy destroys the holders and the main UIRoot's UIPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using scene;
using menu;

/*
 * シーンベースビヘイビア
 * シーンのプレハブに付いているスクリプトはこれを継承する
 * シーン追加のために使用
 */
public class SceneBaseBehaviour : INSMonoBehaviour {
	
	// add_sceneクラス .
	protected class AddScene
	{
		/// <summary>
		/// Used both as the scene name to load and as the name of the holder object.
		/// </summary>
		public string		  name;						// 関連付けするシーン名 .
		public bool			  active		= true;		// アクティブするかしないか .
		/// <summary>
		/// Holder created in addScenes; the loaded scene's UI is reparented under it in Start.
		/// </summary>
		public GameObject     connect_obj;				// Prefabと紐付けオブジェクト .
		
		// コンストラクタ.
		public AddScene(string _name,bool _active = true)
		{
			name   = _name;
			active = _active;
		}
	}
	
	/// <summary>
	/// Subclasses append to this in registAddScenes; addScenes removes entries it skips, so by
	/// Start every entry left has a holder.
	/// </summary>
	protected List<AddScene> m_addscene_list = new List<AddScene>();
	
	protected virtual void Awake()
	{
		// If no App exists, one is created and the UI root is kept across scene loads so it is not
		// destroyed along with the scene.
		if (TMonoBehaviourSingleton<App>.Instance == null)
		{	// 互換性のため、Appがなかったら作る .
			TMonoBehaviourSingleton<App>.createInstance.initialize();
			GameObject.DontDestroyOnLoad(Global.getUIRoot());	// シーン移動したときにUIも破棄されるので .
		} 
		else
		{
			TMonoBehaviourSingleton<App>.Instance.initialize();
		}
		// Merging happens before registration and loading, so it only touches UIRoots present when
		// this scene wakes.
		integrationUIRoot();	// シーン毎のUIRootを最後の一つにまとめる .
		
		// シーン登録 .
		registAddScenes();
		
		// シーンをアタッチ .
		addScenes();
	}
	
	protected virtual void Start()
	{
		if(TMonoBehaviourSingleton<App>.Instance != null)
		{
			// 互換のために、少し遅れて初期化 .
			// 実際はAwaki時に初期化しないと衝突を起こす .
			TMonoBehaviourSingleton<App>.Instance.lateinitialize();
		}

		// シーン追加したら、新しいUIRootから子を元のカメラへ. 当てる .
		// 新しいUIRootは破棄する
		integrationAddSceneUIRoot();
		setupAddScenes();
	}
	
	protected virtual void Update()
	{
	}
	
	protected override void OnDestroy()
	{
		// 開放 .
		if(0<m_addscene_list.Count)
		{
			foreach(AddScene addscene in m_addscene_list)
			{
				if(addscene != null )
				{
					if(addscene.connect_obj != null)
					{
						GameObject.Destroy(addscene.connect_obj);	// 控え要素オブジェクトを破棄 .
					    addscene.connect_obj = null;
					}
				}
			}
			m_addscene_list.Clear();
		}

		// Only the UIPanel component is removed from the main UI root; the root object itself is
		// kept.
		GameObject uiroot = Global.getUIRoot ();
		if (uiroot != null) {
			UIPanel panel = uiroot.GetComponent<UIPanel> ();
			if( panel != null )
			{
				GameObject.Destroy (panel);
			}
		}

		base.OnDestroy();
	}

	public bool isNowScene()
	{
		// With no scene manager, no scene counts as current, so integrationUIRoot does nothing.
		if (SimpleSceneMgr.getInstance == null) return false;
		return (this == SimpleSceneMgr.getInstance.now_scene);
	}

	public virtual void notifyBeginScene() {}
	public virtual void notifyUpdatePage() {}
	public virtual void notifyUpdateDisplay() {}
	/// <summary>
	/// Clears this scene's UI from the shared camera. A child with a UIAnchor keeps the anchor and
	/// loses only its children, and any other child is destroyed outright. Unity defers Destroy to
	/// the end of the frame, so the child counts stay fixed while the loops run.
	/// </summary>
	public virtual void notifyChangeScene()
	{
		// 自分のシーンのUIを全破棄 .
		// 自分のカメラにはシーンのUIしか構成しない. ので.
		// 子要素は削除すればいい .
		Camera myuicamera = Global.getUICamera();
		if (myuicamera != null) {
			for( int i=0; i<myuicamera.transform.childCount; i++)
			{
				Transform tr 		= myuicamera.transform.GetChild(i);
				UIAnchor  anchor 	= tr.GetComponent<UIAnchor>();
				if (anchor != null) {
					for( int j=0; j<anchor.transform.childCount; j++) {
						GameObject.Destroy (anchor.transform.GetChild(j).gameObject);
					}
				} 
				else {
					GameObject.Destroy(tr.gameObject);
				}
			}
		}
	}
	public virtual void notifyBack() {}
	
	// シーン登録関数 .
	protected virtual void registAddScenes() {
		// Fenvirio is always registered; Menu is registered only when Menu.IsCreate() reports
		// true.
		m_addscene_list.Add(new AddScene("Fenvirio",true));
		// メニューを生成する場合 .
		if(Menu.IsCreate())
		{
			m_addscene_list.Add(new AddScene("Menu",true));
		}
	}
	
	//-----------------------.
	// シーン追加 .
	private void addScenes()
	{
		// シーン登録が無かったらスキップ .
		if(m_addscene_list.Count <=0) return;
		// メインとなるユーザーインターフェースを取得 .
		Camera ui_camera = Global.getUICamera();
		// このスクリプトが付いているシーン用のプレハブのUIカメラを親にして、シーン制作 .
		for(int i=0; i<m_addscene_list.Count;)
		{
			// The index grows only when an entry is kept, because RemoveAt shifts the next entry
			// into slot i.
			AddScene add_scene = m_addscene_list[i];
			// 自分のシーンは追加から除外 .
			// 名前が無かったら除外 .
			if( add_scene.name.CompareTo(Application.loadedLevelName) == 0
			 || GameObject.Find(add_scene.name) != null)
			{
				m_addscene_list.RemoveAt(i);
				continue;
			}
			
			Application.LoadLevelAdditive(add_scene.name);
			
			// The holder is named after the scene, so a later lookup with GameObject.Find will see
			// it as already present.
			add_scene.connect_obj = new GameObject(add_scene.name);
			
			// 座標のリセット .
			add_scene.connect_obj.transform.parent		= ui_camera.transform;
			add_scene.connect_obj.transform.localPosition	= Vector3.zero;					// シーン毎の中心座標.
			add_scene.connect_obj.transform.localScale	= Vector3.one;					// シーン毎の中心座標.
			i++;
		}
	}
	
	//--------------------------.
	// ユーザーインターフェース全体の管理番号取得が生成した順に取得されるので.
	// すでにアタッチされているシーンの始得Touchがきかなくなるため.
	// シーンに新規でつけるより、メインのUIRootを使用する様にする .
	private void integrationUIRoot()
	{
		// とはいえメインシーンのみ
		if( !isNowScene() ) return;
		
		// 全てのUIRootの取得 .
		UIRoot[] ui_roots = FindObjectsOfType(typeof(UIRoot)) as UIRoot[];
		// With at most one UIRoot there is nothing to merge.
		if(ui_roots.Length <= 1) return;
		// 一番の大もとの1つのUIRootを元に中心取得 .
		UIRoot ui_root		= Global.getUIRoot ().GetComponent<UIRoot>();
		Camera ui_camera	= Global.getUICamera();
		for(int i=0; i<ui_roots.Length; i++)
		{
			if( ui_roots[i] == ui_root) continue;
			UIRoot		  root		= ui_roots[i];
			Transform	  camera_tr	= root.transform.Find("Camera");
			// ルートスケールは元に合わせる .
			root.transform.localScale	= ui_root.transform.localScale;
			// １つ毎に子を確認 .
			// カメラがなくなるまで回す .
			while(0<camera_tr.childCount)
			{
				Transform	tr		= camera_tr.GetChild(0);
				// アンカーがあったら生成する必要があるためメインシーンから生成 .
				UIAnchor	anchor	= tr.GetComponent<UIAnchor>();
				// An anchored child whose name matches an anchor already under the main camera has
				// its contents moved into that anchor, and its own shell is destroyed. All other
				// children are moved across whole.
				Transform new_tr = (anchor != null) ? ui_camera.transform.FindChild(tr.name) : null;
				if( new_tr != null)
				{
					// アンカー生成したうえで子のカメラ移す .
					// カメラはメインのカメラを指定 .
					while(0<tr.childCount)
					{
						Transform child		= tr.GetChild(0);
						Vector3     child_pos	= child.localPosition;
						Quaternion  child_rot	= child.localRotation;
						Vector3   	child_scl	= child.localScale;
						
						child.parent			= new_tr;
						// The Transform.parent setter keeps the world pose, so the saved local
						// values are restored to keep the same layout under the new parent.
						child.localPosition		= child_pos;	// 座標系が変わるので次回持たないと.
						child.localRotation		= child_rot;
						child.localScale		= child_scl;
					}
					tr.parent					= null;
					GameObject.Destroy(tr.gameObject);
				}
				else
				{
					// そうでないなら、そのままカメラのみ変えて.
					Vector3     tr_pos	= tr.localPosition;
					Quaternion  tr_rot	= tr.localRotation;
					Vector3   	tr_scl	= tr.localScale;
					
					tr.parent				= ui_camera.transform;
					tr.localPosition		= tr_pos;	// 上記同様.
					tr.localRotation		= tr_rot;
					tr.localScale			= tr_scl;
					if( anchor != null)
					{
						// A moved anchor is pointed at the main UI camera so it anchors against
						// the shared view.
						anchor.uiCamera = ui_camera.gameObject.camera;
					}
				}
			}
			
			// The emptied root is deactivated at once, because Destroy only takes effect at the
			// end of the frame.
			root.gameObject.SetActive(false);	// 念のためシーンを非表示してから破棄.
			GameObject.Destroy(root.gameObject);				// いらなくなったので、破棄 .
		}
	}
	
	private void integrationAddSceneUIRoot()
	{
		// 全てのUIRootの取得 .
		UIRoot[] ui_roots = FindObjectsOfType(typeof(UIRoot)) as UIRoot[];
		if(ui_roots.Length <= 1) return;
		// 一番の大もとの1つのUIRootを元に中心取得 .
		UIRoot ui_root		= Global.getUIRoot ().GetComponent<UIRoot>();
		Camera ui_camera	= Global.getUICamera();
		int j=0;
		for(int i=0; i<ui_roots.Length; i++)
		{
			// Only as many UIRoots are handled as there are registered scenes; any beyond that are
			// left in place.
			if( j >= m_addscene_list.Count) break;
			if( ui_roots[i] == ui_root) continue;
			UIRoot		  root		= ui_roots[i];
			Transform	  camera_tr	= root.transform.Find("Camera");
			AddScene	  addscene	=  m_addscene_list[j];
			// ルートスケールは元に合わせる .
			root.transform.localScale	= ui_root.transform.localScale;
			// １つ毎に子を確認 .
			// カメラがなくなるまで回す .
			while(0<camera_tr.childCount)
			{
				Transform tr		= camera_tr.GetChild(0);
				// アンカーがあったらUIカメラを変えて.
				// 親をシーン追加の管理オブジェクトに変える .
				UIAnchor	anchor	= tr.GetComponent<UIAnchor>();
				// Unlike integrationUIRoot, the child is moved without restoring its local
				// transform.
				tr.parent			= addscene.connect_obj.transform;
				if( anchor != null)
				{
					anchor.uiCamera = ui_camera.gameObject.camera;
				}
			}
			
			root.gameObject.SetActive(false);	// 念のためシーンを非表示してから破棄.
			GameObject.Destroy(root.gameObject);				// いらなくなったので、破棄 .
			j++;
		}
	}
	
	//----------------------.
	// シーンの割り当て .
	private void setupAddScenes()
	{
		for(int i=0; i<m_addscene_list.Count; i++)
		{
			AddScene addscene = m_addscene_list[i];
			// Relies on every remaining entry having a holder created in addScenes.
			addscene.connect_obj.SetActive(addscene.active);
		}
	}
}
