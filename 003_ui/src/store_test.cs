/*
 * Test scene for the store. At start it requests a hidden notice window and, if no StoreMgr is
 * registered yet, subscribes to the product-list and purchase callbacks and initializes the
 * manager. When the product list arrives, the crystal list is sized to the item count and opened.
 * A purchase result shows the window with the item's title and price, or a no-data message. Both
 * window buttons only close it, and the window object is destroyed with the scene.
 */
using UnityEngine;


/// <summary>
/// ストアテスト
/// </summary>
public class store_test : SceneBaseBehaviour {

	/// <summary>
	/// クリスタ一覧
	/// </summary>
	[SerializeField]
	private ShopCrystal m_crystal_list = null;

	//--------------------------------------------
	// メンバ変数
	//--------------------------------------------
	private ui.cmn.CmnWindow03 m_window = null;

	//--------------------------------------------
	// メソッド
	//--------------------------------------------
	/// <summary>
	/// 破棄処理
	/// </summary>
	protected override void OnDestroy()
	{
		if( m_window != null ){
			UnityEngine.GameObject.Destroy( m_window.gameObject );
			m_window = null;
		}

		// 最後に呼び出す
		base.OnDestroy();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start(){
		// 継承元の開始処理を実行
		base.Start();

		Setup();
	}

	/// <summary>
	/// 開く
	/// </summary>
	private void Open()
	{
		m_crystal_list.Open( null );
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void Close()
	{
		m_crystal_list.Close( null );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Setup()
	{
		// ウィンドウ作っとく
		CreateWindow();

		// ストアマネージャー
		if( ServiceLocator<StoreMgr>.getInstance == null ){
			ServiceLocator<StoreMgr>.Instance.product_list_callback += onProductList;
			ServiceLocator<StoreMgr>.Instance.purchase_callback += onPurchase;

			ServiceLocator<StoreMgr>.Instance.Initialize();
		}
	}

	//--------------------------------------------
	// イベント処理
	//--------------------------------------------
	/// <summary>
	/// プロダクトリストを受け取った
	/// </summary>
	private void onProductList()
	{
		// Sets the count to 0 first, then to the current count; a null item_list counts as 0
		// items.
		m_crystal_list.list.setItemCount( 0 );

		StoreMgr mgr = ServiceLocator<StoreMgr>.Instance;
		int num = ( mgr.item_list == null ) ? 0 : mgr.item_list.Count;
		m_crystal_list.list.setItemCount( num );

		// ストアを開く
		Open();
	}

	/// <summary>
	/// 購入完了
	/// </summary>
	private void onPurchase( StoreMgr.PurchaseItemData data )
	{
		if( data != null &&
			data.item != null ){
			// 購入完了ウィンドウ
			string str = string.Format( "{0}を<br>{1}で購入しました。", data.item.title, data.item.price );
			// For example, title "A" and price "100" give "Aを<br>100で購入しました。", which OpenWindow
			// passes through StrTable.convTag before display.
			OpenWindow( str, "PurchaseSuccess" );
		}else{
			// データとれでん
			OpenWindow( "アイテムデータなし", "PurchaseSuccess" );
		}
	}

	//--------------------------------------------
	/// <summary>
	/// ウィンドウ作成&呼び出し
	/// </summary>
	private bool CreateWindow()
	{
		// Returns true both when the window exists and when creation is only requested. m_window
		// is set later in the load callback, and until then OpenWindow does nothing.
		if( m_window != null ){
			return true;
		}

		// ウィンドウ
		UIMgr.create2DAsync
		( 
		  "Cmn_Window03",// アセット名
		  Global.ANCHOR.C, 
		  Global.LAYER.N,
		  ( UnityEngine.GameObject window ) =>
		  {
			// ウィンドウ
			if( window != null )
			{
				// 生成時も呼ばれるため
				m_window = window.GetComponent<ui.cmn.CmnWindow03>();
				if( m_window == null )
				{
					UnityEngine.GameObject.Destroy( window );
				    return;
				}
			}

			m_window.onLeftButtonFunc += NotifiWindowOnBtn;
			m_window.onRightButtonFunc += NotifiWindowOnBtn;
            
			m_window.SetLeftButtonText( "OK" );
			m_window.SetRightButtonText( "OK" );
			m_window.gameObject.SetActive( false );//非表示
		  },
		  this 
		);

		return true;
	}

	/// <summary>
	/// NotifiWindowの通知ボタン処理
	/// </summary>
	private void NotifiWindowOnBtn()
	{
		// ウィンドウ消す
		if( m_window != null ){
			m_window.Close();
		}
	}

	/// <summary>
	/// ウインドウを開く
	/// </summary>
	public void OpenWindow( string msg,string title)
	{
		if( m_window == null ){
			return;
		}

		m_window.SetTitleText( title );
		m_window.SetBodyText( StrTable.convTag(msg) );
		m_window.Open();
	}
}
