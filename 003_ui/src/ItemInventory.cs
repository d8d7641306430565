/*
 * Shows the item inventory and lets the player use items or open an exchange window. Awake
 * subscribes GetItemInfo to ItemCache, requests the item list, and creates the shared use and
 * exchange windows asynchronously. When the list arrives, GetItemInfo stores it, refreshes the
 * picker and plays the in animation. List rows read their entries through the static GetItemData
 * hook. Using an item first passes ItemChecker; a failing check shows a one-off error popup,
 * otherwise the use window sends the request and refreshes from the cache. OnDestroy destroys both
 * windows and detaches the handlers.
 */
using UnityEngine;
using ui.item;
using ui.common;
using ui.cmn;
using System.Linq;
using item;

/// <summary>
/// アイテム使用
/// </summary>
public class ItemInventory : SceneBaseBehaviour
{
	[SerializeField] private Animation backButtonAnimation;
	[SerializeField] private Animation itemListAnimation;
	[SerializeField] private Animation crystalViewAnimation;
	
	[SerializeField] private DynamicPicker itemList;
	[SerializeField] private UILabel crystalNumLabel;
	[SerializeField] private GameObject emptyItemViewObject;
	
	/// <summary>
	/// Set by both button handlers and read later by OnUseDecisionButton.
	/// </summary>
	private int selectedIndex;

	/// <summary>
	/// Null until the async creation in Awake finishes.
	/// </summary>
	private CmnWindow02 useWindow;
	private CmnItemExchangeWindow exchangeWindow;

	/// <summary>
	/// Null until the first list response; after a successful use it is replaced by a copy of the
	/// cache's list.
	/// </summary>
	private proto.ItemInfo[] itemInfos;

	#region Sequence

	protected override void Awake ()
	{
		base.Awake ();

		// Subscribed before sending so the reply is caught. GetItemInfo removes itself when it
		// runs.
		ServiceLocator<ItemCache>.Instance.OnGetItemFunc += GetItemInfo;
		ServiceLocator<ItemCache>.Instance.GetItemDataSend();
		
		// A static event, so OnDestroy must remove this handler again.
		ItemInventoryListItem.OnGetItemDataFunc += GetItemData;

		//use
		UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
        {
            // If creation fails, useWindow stays null.
            if (obj == null)
            {
                return;
            }

			this.useWindow = obj.GetComponent<CmnWindow02>();
            // Kept hidden until OnUseButton opens it.
            obj.SetActive(false);
        }, this);

		//exchange
		UIMgr.create2DAsync("Cmn_WindowChgChk01", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
		                    {
			if (obj == null)
			{
				return;
			}
			
			this.exchangeWindow = obj.GetComponent<CmnItemExchangeWindow>();
			obj.SetActive(false);
		}, this);
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		TextureMgr.loadAsyncSceneBg ( "05_Image_Assets/bg/Bg_Cmn00"	, "Bg_ItemInve00/Bg_ItemInve00"	, this );
	}

	void PlayInAnimation()
	{
		backButtonAnimation.Play ( "Cmn_Std_In02_00" );
		itemListAnimation.Play ( "Cmn_Std_In04_01" );
		crystalViewAnimation.Play( "Cmn_Std_In02_00" );
		TSceneBaseBehaviourSingleton<menu.Menu> .Instance.title .Open();

		// Detaches itself so a later rendition end does not replay the in animation.
		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback -= this.PlayInAnimation;
	}

	void PlayOutAnimation()
	{
		backButtonAnimation.Play ( "Cmn_Std_Out02_00" );
		itemListAnimation.Play ( "Cmn_Std_Out04_01" );
		crystalViewAnimation.Play( "Cmn_Std_Out02_00" );
		TSceneBaseBehaviourSingleton<menu.Menu> .Instance.title .Close();
	}

	void UpdateDisplay()
	{
		// A null or empty list sets the count to 0 and shows the empty view instead.
		if ( itemInfos == null || itemInfos.Length <= 0 )
		{
			itemList.setItemCount ( 0 );
			emptyItemViewObject.SetActive( true );
		}
		else
		{
			itemList.setItemCount ( itemInfos.Length );
			itemList.updateItems ();
			// Reapplies the picker's current index after the count may have changed.
			itemList.setItemIndex( itemList.item_index , false );
			emptyItemViewObject.SetActive( false );
		}

		var user_info		= TSingleton<GameMgr>.getInstance.user_info;
		// Shows paid plus free crystals. Example: coin 100 and coin_free 20 shows 120.
		crystalNumLabel .text = ( user_info.coin + user_info.coin_free ).ToString();
	}

	void OnHomeBackButton( GameObject button )
	{
		PlayOutAnimation();
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_HOME , (int)HomeMgr.RENDITION_MODE.GAME_STARTED , 0L , scene.SimpleSceneMgr.RENDITION.DEFAULT );
	}

	void OnUseButton( int index )
	{
		// Indexes at or past the end are ignored.
		if( index >= itemInfos.Length )	return;
		this .selectedIndex = index;
		
		//	使用
		var item_data = TSingleton<ItemDataContainer>.getInstance.getItemCsvData( itemInfos[this.selectedIndex].itemid );
		var error_type = ItemChecker.IsUsable( item_data );
		if( error_type != ErrorType.None )
		{
			//	error window
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
			{
				if (obj == null)
				{
					return;
				}
				
				var error_window = obj.GetComponent<CmnWindow06>();
				if( error_window == null )	return;
				
				// Only BpMax and ApMax get a visible popup. Any other error, NotHave included,
				// destroys the object at once and nothing is shown.
				switch( error_type )
				{
				case item.ErrorType.BpMax:
				case item.ErrorType.ApMax:
					error_window.SetTitleText( StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 14 ) );
					
					if( error_type == item.ErrorType.BpMax )
					{
						error_window.SetBodyText ( StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.ITEM_INVENTORY, 100, 0 ) ) );
					}
					else
					{
						error_window.SetBodyText ( StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.ITEM_INVENTORY, 100, 1 ) ) );
					}
					error_window.SetCenterButtonText ( StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 12 ) );
					
					//	callback
					error_window.onCenterButtonFunc += () =>
					{
						error_window.Close();
					};
					error_window.notifyBackFunc += () =>
					{
						error_window.Close();
					};
					// The popup object is destroyed only after its close animation ends.
					error_window.endedCloseAnimationFunc += () =>
					{
						GameObject.Destroy( obj );
					};
					
					error_window.Open();
					break;
					
				default:
					GameObject.Destroy( obj );
					break;
				}
			}, this );
			return;
		}


		useWindow.SetTitleText( StrTable.getString( StrTable.MAIN_ID.ITEM_INVENTORY, 0, 0 ) );
		useWindow.SetBodyText( StrTable.format( StrTable.MAIN_ID.ITEM_INVENTORY, 0, 1, item_data.name ) );
		useWindow.SetLeftButtonText( StrTable.getString( StrTable.MAIN_ID.ITEM_INVENTORY, 0, 2 ) );
		useWindow.SetRightButtonText( StrTable.getString( StrTable.MAIN_ID.ITEM_INVENTORY, 0, 3 ) );

		//	callback
		useWindow.onLeftButtonFunc += OnUseDecisionButton;
		useWindow.onRightButtonFunc += OnUseCancelButton;
		useWindow.notifyBackFunc += OnUseCancelButton;
		
		useWindow.Open();
	}
	
	void OnExchangeButton( int index )
	{
		if( index >= itemInfos.Length )	return;
		this .selectedIndex = index;
		
		proto.ItemInfo itemInfo  = itemInfos[ index ];
		ItemDataContainer itemDataContainer = TSingleton<ItemDataContainer >.getInstance;
		
		exchangeWindow.SetExchangeItemInfo( itemInfo );
		exchangeWindow.SetBodyText( StrTable.format( StrTable.MAIN_ID.ITEM_INVENTORY, 0 , 10 , itemDataContainer.getItemCsvData(  itemInfo.itemid ).name , itemDataContainer.getItemCsvData(  itemInfo.exchange.reward.reward_typeid ).name ) );

		exchangeWindow.OnExchangeButtonFunc += OnExchangeDecisionButton;
		exchangeWindow.OnCloseButtonFunc += OnExchangeCancelButton;

		exchangeWindow.Open();
	}

	void OnUseDecisionButton()
	{
		// Added on every decision. A null reply re-requests the whole list through GetItemInfo,
		// which also replays the in animation. Otherwise the list is taken from the cache.
		ServiceLocator<ItemCache>.Instance.OnUseItemFunc += delegate(proto.ItemUseReceiveData receive_data)
		{
			if( receive_data == null )
			{
				ServiceLocator<ItemCache>.Instance.OnGetItemFunc += GetItemInfo;
				ServiceLocator<ItemCache>.Instance.GetItemDataSend();
				CloseUseConfirmWindow ();
				return;
			}
			
			//	キャッシュからもらう
			itemInfos		= ServiceLocator<ItemCache>.Instance.itemInfos.ToArray(); 
			

			UpdateDisplay();
			CloseUseConfirmWindow();
		};

		// Uses the index stored by OnUseButton.
		ServiceLocator<ItemCache>.Instance.UseItemSend( itemInfos[ selectedIndex ].itemid ); 
	}
	
	void OnUseCancelButton()
	{
		CloseUseConfirmWindow();
	}

	void CloseUseConfirmWindow()
	{
		useWindow.onLeftButtonFunc -= OnUseDecisionButton;
		useWindow.onRightButtonFunc -= OnUseCancelButton;
		useWindow.Close ();
	}

	void OnExchangeDecisionButton()
	{
		// Confirming only closes the window; no request is sent here.
		CloseExchangeWindow ();
	}
	
	void OnExchangeCancelButton()
	{
		CloseExchangeWindow ();
	}

	void CloseExchangeWindow()
	{
		// Detached so the next OnExchangeButton does not stack duplicate handlers.
		exchangeWindow.OnExchangeButtonFunc -= OnExchangeDecisionButton;
		exchangeWindow.OnCloseButtonFunc -= OnExchangeCancelButton;
		
		exchangeWindow.Close ();
	}

	void GetItemInfo( proto.ItemShowReceiveData receive_data )
	{
		// One-shot: later list replies reach this handler only if it is subscribed again.
		ServiceLocator<ItemCache>.Instance.OnGetItemFunc -= GetItemInfo;

		itemInfos = receive_data.items;
		
		UpdateDisplay();

		PlayInAnimation();
	}
	
	proto.ItemInfo GetItemData ( int index )
	{
		// Returns null while the list has not arrived or the index is past the end.
		if ( itemInfos == null ) return null;
		if ( index >= itemInfos.Length ) return null;
		return itemInfos[ index ];
	}
	
	public override void notifyBack ()
	{
		// Back leaves for home, the same as the home button.
		OnHomeBackButton( null );
	}

	protected override void OnDestroy ()
	{
		// The windows were created outside this object's hierarchy, so they are destroyed here
		// explicitly.
		if( useWindow != null )
		{
			GameObject.Destroy( useWindow.gameObject );
			useWindow = null;
		}

		if( exchangeWindow != null )
		{
			GameObject.Destroy( exchangeWindow.gameObject );
			exchangeWindow = null;
		}

		ServiceLocator<ItemCache>.Instance.OnGetItemFunc -= GetItemInfo;
		
		ItemInventoryListItem.OnGetItemDataFunc -= GetItemData;

		base.OnDestroy ();
	}

	#endregion
}//end class
