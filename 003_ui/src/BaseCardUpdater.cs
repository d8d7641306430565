/*
 * Shows the currently chosen base card for a card merge. Awake asynchronously creates a card icon
 * prefab under baseLinkSlot, then hides it and switches off its colliders. UpdateBaseCard later
 * fills the icon from the card manager, or hides it when no card is chosen. Any UpdateBaseCard
 * call made before the icon exists is dropped and not replayed, so callers must call it again once
 * creation has finished. OnDestroy destroys the spawned icon.
 */
using UnityEngine;

//-----------------------------------------------
//!	@brief	合成ベースカードの表示を変更するクラス
//-----------------------------------------------
public class BaseCardUpdater : INSMonoBehaviour {

	//-----------------------------------------------
	[SerializeField] protected GameObject baseLinkSlot = null;

	//-----------------------------------------------
	protected GameObject baseCardObject = null;

	//-----------------------------------------------
	//!	@brief	INSMonoBehaviour継承
	//-----------------------------------------------
	protected override void OnDestroy()
	{
		if( baseCardObject != null )
		{
			// The icon is a separate instantiated object, so it is destroyed explicitly rather
			// than left to this component.
			Object.Destroy( baseCardObject );
			baseCardObject = null;
		}
		
		base.OnDestroy();
	}

	//-----------------------------------------------
	//!	@brief	Awake
	//-----------------------------------------------
	protected virtual void Awake()
	{
		UIMgr.create2DAsync(
			"Card/Card10_00",
			 baseLinkSlot.transform,
			(GameObject obj) => {
				if( obj == null )
				{
					return;
				}

				baseCardObject = obj;
				baseCardObject.SetActive( false );

				// With every collider on the icon disabled, the icon only displays the card and
				// does not catch input.
				Collider[] comps = baseCardObject.GetComponents< Collider >();
				foreach( Collider t in comps )
				{
					t.enabled = false;
				}

				return;
			},
			this
		);
	}

	//-----------------------------------------------
	//!	@brief	ベースカードの表示反映
	//-----------------------------------------------
	public virtual void UpdateBaseCard( long base_uniqid )
	{
		if( baseCardObject == null )
		{
			// 生成待ち
			return;
		}

		if( base_uniqid == 0 )
		{
			// 選択していない
			baseCardObject.SetActive( false );
			return;
		}

		baseCardObject.SetActive( true );

		// The uniqid is resolved to full card info through the shared CardMgr before the icon
		// component is filled.
		proto.CardInfo card_info = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID( base_uniqid );
		// cardの反映
		baseCardObject.GetComponent< ui.common.CardIcon10_00 >().setDataFromCardInfo( card_info );
	}
}
