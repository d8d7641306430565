/*
 * List row for one dropped reward in the result data, selected by m_index. For an opened reward,
 * updateItem loads the icons in a coroutine and plays the open animation unless it is already
 * running. For an unopened one, it rewinds both animations and shows a cover whose sprite suffix
 * follows the card's rarity. Icons are created on the first opened update and reused after that,
 * and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections;

using ui.common;
using ui.home;

namespace ui.result
{
	/**
		スタンプアイテムのリストアイテム
	*/
	public class GetItemListItem : DynamicListItem {

		const string OPEN_ANIM_NAME = "Result_GetBonus_Disp_00";
		const int GOLD_ICON_ID = 10030;

		[SerializeField] protected GameObject m_anim_card = null;
		[SerializeField] protected GameObject m_link_card = null;
		[SerializeField] protected UISprite m_cover_card_img = null;
		[SerializeField] protected GameObject m_anim_item = null;
		[SerializeField] protected GameObject m_link_item = null;

		protected ItemIcon10_00 m_item_icon;
		protected CardIcon20_00 m_card_icon;

		protected override void OnDestroy(){
			// アイコンを削除
			if( m_card_icon != null ){
				Destroy( m_card_icon.gameObject );
				m_card_icon = null;
			}
			if( m_item_icon != null ){
				Destroy( m_item_icon );
				m_item_icon = null;
			}

			// 基底クラスにも存在しているので
			base.OnDestroy();
		}

		/**
		 * 情報を登録
		 */
		override protected bool updateItem(){
			ResultMgr.ResultData data = TSingleton<ResultMgr>.getInstance.res_data;
			if(data == null)	{ return false; }
			if(data.drop == null){ return false; }
			// m_index must lie inside drop.rewards; is_opens is read at the same index.
			if(m_index < 0 || m_index >= data.drop.rewards.Length){ return false; }

			var reward = data.drop.rewards[m_index];

			// 本当の情報を設定
			if(data.drop.is_opens[m_index]){
				StartCoroutine(setIcon( reward.reward ));
				switch((REWARD_TYPE)reward.reward.type)
				{
					case REWARD_TYPE.CARD:
					case REWARD_TYPE.CARD_STACK:
					{
						m_anim_card.SetActive(true);

						// 演出中でなかった場合は
						if(!m_anim_card.animation.isPlaying){
							playOpenAnimation();
						}						
						m_anim_item.SetActive(false);
					}
					break;

					case REWARD_TYPE.COMPLETE_ITEM:
					case REWARD_TYPE.ITEM:
					{
						m_anim_item.SetActive(true);

						// 演出中でなかった場合は
						if(!m_anim_item.animation.isPlaying){
							playOpenAnimation();
						}						
						m_anim_card.SetActive(false);
					}
					break;
				}
			}

			// 裏のカードを転換
			else{
				m_anim_card.SetActive(true);
				m_anim_item.SetActive(true);

				// アニメーションを全て初期状態に戻す
				if(m_anim_card.animation.isPlaying) {
					// Each state is rewound to time 0 before Stop, so the next opening starts from
					// the beginning.
					foreach (AnimationState state in m_anim_card.animation) {
						state.time = 0;
					}
					m_anim_card.animation.Stop();
				}
				if(m_anim_item.animation.isPlaying) {
					foreach (AnimationState state in m_anim_item.animation) {
						state.time = 0;
					}
					m_anim_item.animation.Stop();
				}

				switch((REWARD_TYPE)reward.reward.type)
				{
					case REWARD_TYPE.CARD:
					case REWARD_TYPE.CARD_STACK:	
						{
							// カードの場合
							m_anim_item.SetActive(false);
							
							// レアリティに応じて裏面変更
							CardCsvData card = TSingleton<CardDataContainer>.getInstance.getCardCsvData(reward.reward.reward_typeid);
							// A card missing from the CSV data is treated as RARE when the cover
							// rarity is chosen.
							CARD_RARITYRANK card_rarity = CardMgr.convRarity2RarityRank((RARITY)((card==null)?(int)RARITY.RARE:card.rarity));
							
							// Replaces the last two characters of the current sprite name with the
							// two-digit rank, so "Cover_01" with rank 3 becomes "Cover_03".
							m_cover_card_img.spriteName = string.Format("{0}{1:d2}", m_cover_card_img.spriteName.Substring(0, m_cover_card_img.spriteName.Length - 2), (int)card_rarity);
						}
						break;

					case REWARD_TYPE.COMPLETE_ITEM:	// FALL
					case REWARD_TYPE.ITEM:			// FALL
						{
							// それ以外のアイテム
							m_anim_card.SetActive(false);				
						}
						break;
				}
			}
			return true;
		}

		/**
			アイコンの設定
		*/
		private IEnumerator setIcon( proto.RewardInfo info )
		{
			// 必要なオブジェクトが出来るまで待つ
			if( m_card_icon == null )
			{
				UIMgr.create2DAsync(
					"Card/Card20_00",	// カードアイコン20
					m_link_card.transform,
					(GameObject icon)=>{
						m_card_icon = icon.GetComponent<CardIcon20_00>();
						if(m_card_icon != null)
						{
							// 親でコリジョン管理しているので、アイコン側は解除
							m_card_icon.collider.enabled = false;
						}
					},
					this
				);
				// Polls every frame until the callback stores the icon, so both icons exist before
				// SetRewardDisp runs.
				while( m_card_icon == null ) { yield return 0; }
			}
			if( m_item_icon == null )
			{
				UIMgr.create2DAsync(
					"Item/Item10_00",	// アイテムアイコン10
					m_link_item.transform,
					(GameObject icon)=>{
						m_item_icon = icon.GetComponent<ItemIcon10_00>();
						if(m_item_icon != null)
						{
							// 親でコリジョン管理しているので、アイコン側は解除
							m_item_icon.collider.enabled = false;
						}
					},
					this
				);
				while( m_item_icon == null ) { yield return 0; }
			}

			// 情報を登録
            RewardDispSetter.SetRewardDisp( info , m_item_icon , m_card_icon, true);
		}

		/// <summary>
		/// Plays the card animation and spawns the effect, then starts the item animation but jumps
		/// each playing state to its end, so the item appears already revealed.
		/// </summary>
		private void playOpenAnimation(){
			m_anim_card.animation.Play(OPEN_ANIM_NAME);
			// カード演出
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Exp_ResultItem", transform, 0f);
			
			// アイテム演出
			m_anim_item.SetActive(true);
			var anim = m_anim_item.animation;
			anim.Play(OPEN_ANIM_NAME);
			foreach (AnimationState state in anim) {
				if(anim.IsPlaying(state.name)){
					state.time = state.length;
				}
			}
		}
	}
}
