/*
 * Creates one card icon per material slot asynchronously in Awake, makes each one display-only and
 * hides it. UpdateMaterial shows the added experience and fills the icons by position from the
 * material ID arrays. It marks icons that share the base card's same_cardid while the base card's
 * fame is below its max, and icons in use by a deck. It does nothing until every icon has loaded.
 * ChangeViewMode applies a view mode to visible icons, and OnDestroy destroys the created icons.
 */
using UnityEngine;
using System.Linq;


/// <summary>
/// 合成素材のカードを管理するクラス
/// </summary>
public class MaterialCardUpdater : INSMonoBehaviour
{
	[SerializeField] GameObject[] materialLinkSlots;	// セット可能な素材カードの数、それぞれのスロット
	[SerializeField] UILabel addExpLabel;
	/// <summary>
	/// Entry i is the icon under materialLinkSlots[i] and stays null until its async load
	/// completes.
	/// </summary>
	private GameObject[]	materialIconList;			// 素材リストのカードアイコン



	/// <summary>
	/// Destroys each created icon and clears its entry before the base teardown runs.
	/// </summary>
	protected override void OnDestroy()
	{
		if( materialIconList != null )
		{
			for(int i=0, max = materialIconList.Length ; i<max ; ++i)
			{
				if( materialIconList[i] != null )
				{
					GameObject.Destroy(materialIconList[i]);
					materialIconList[i] = null;
				}
			}
		}
		
		base.OnDestroy();
	}

	/// <summary>
	/// アサイン時
	/// </summary>
	void Awake()
	{
		// Sized before any load starts so each callback can write into its own index.
		materialIconList = new GameObject[ materialLinkSlots.Length ];
		// 素材にセットできる最大数アイコンを生成(生成後非表示にする)
		foreach( var x in materialLinkSlots.Select( (v, i) => new { v, i } ) )
		{
			// Copies the index into a local so each callback captures its own slot.
			int    index = x.i;
			UIMgr.create2DAsync( "Card/Card20_00", materialLinkSlots[ index ].transform, ( GameObject obj ) => 
			{
				materialIconList[ index ] = obj;

				if( obj == null ) return;

				// 素材に当たり判定が出ないように、全てのコライダを切る
				var colliders = obj.GetComponents<Collider>();
				// Turning the colliders off means taps do not register on material icons.
				foreach(var collider in colliders)
				{
					collider.enabled = false;
				}

				// 素材が押された時に変わる色を、通常色のままにする
				var cccs = obj.GetComponentsInChildren<WidgetChildColorChange>();
				
				foreach(var ccc in cccs)
				{
					ccc.enabled = false;
				}
				obj.SetActive( false );

			}, this );
		}
	}


	/// <summary>
	/// 素材の情報更新
	/// </summary>
	public void UpdateMaterial( long base_uniqid, long[] material_uniqids, int[] material_cardids )
	{
		// 準備が出来ていないので何もしない
		if( materialIconList.Any( icon => icon == null ) ) return;

		// The experience label is updated before the empty check, so it changes in both branches.
		addExpLabel.text = FusionCalculator.CalcAddExp( material_uniqids, material_cardids ).ToString();
		
		if( material_uniqids == null || material_uniqids.Length == 0 
		 ||  material_cardids == null || material_cardids.Length == 0 )
		{
			// 素材が無いので、すべてのアイコンを隠す
			foreach( var icon_obj in materialIconList )
			{
				icon_obj.SetActive( false );
			}
		}
		else
		{
			// A base card ID of zero leaves base_card null, and then no icon shows the same-card
			// mark.
			int base_cardid = CardUtility.GetCardIDFromUniqID( base_uniqid );
			CardCsvData base_card = null;
			if( base_cardid != 0 )
			{
				base_card = TSingleton<CardDataContainer>.getInstance.getCardCsvData( base_cardid );
			}

			// 合成素材にセットされている数のオブジェクトを作成して、対象のカードをセットしていく
			foreach( var x in materialIconList.Select( (v, i) => new { v, i } ) )
			{
				// Slots beyond the shorter array are hidden, e.g. 5 slots and 3 materials show
				// icons 0 to 2 and hide 3 and 4.
				if( x.i < material_uniqids.Length && x.i < material_cardids.Length )
				{
					var material_uniqid = material_uniqids[x.i];
					// 素材設定をしていたら、残っていない限り表示
					var material_cardid = material_cardids[x.i];
					// material_uniqidが存在しないカードIDは、破棄しているもの
					long check_id = (material_uniqid != 0)? material_uniqid : material_cardid;
					x.v.SetActive( true );	// アイコンの表示
					var icon = x.v.GetComponent<ui.common.CardIcon20_00>();
					icon.setDataFromID( check_id );
					icon.setSelectIconVisible( false );		// 枠のオレンジアイコンは要らないので

					// 同じカードアイコンの表示処理
					if( base_card != null )
					{
						// カードの名声がMAXの場合は、アイコンを表示しない
						var card_info = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID( base_uniqid );
						// The same-card mark appears only while the base card's fame is below
						// fame_max. Missing card info hides the mark.
						if( card_info != null && card_info.fame < base_card.fame_max )
						{
							icon.setSameCardIconVisible( base_card.same_cardid == icon.data.same_cardid );
						}
						else
						{
							icon.setSameCardIconVisible( false );
						}
					}
					else
					{
						icon.setSameCardIconVisible( false );
					}

					// デッキで選択されているアイコンの表示
					icon.setDeckSelectIconVisible( ServiceLocator<CardMgr>.Instance.isUseCard( check_id ) );
				}
				else
				{
					x.v.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// カードアイコンの表示モードを変更
	/// </summary>
	public void ChangeViewMode( ui.common.CardIcon20_00.ViewMode view_mode )
	{
		// 実際に存在するカードアイコンすべてに対して、表示モードを変更する
		foreach( var icon_obj in materialIconList.Where( icon_obj => icon_obj != null && icon_obj.activeSelf ) )
		{
			// Only loaded, active icons are changed; hidden ones are skipped.
			var icon = icon_obj.GetComponent<ui.common.CardIcon20_00>();
			icon.viewMode = view_mode;
		}
	}
}
