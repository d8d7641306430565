/*
 * One slot of the fame bonus window, showing a party member's name, face sprite and leader card,
 * plus the reward gained for that member. Initialize starts three async icon loads (leader card,
 * reward card, reward item). Each callback hides its icon and disables its WidgetChildColorChange
 * parts, and the callback that finds all three icons set raises isLoadEnd. SetBonusInfo
 * dereferences those icons, so it must wait until IsInitialized is true. PlayEffect runs the
 * reward animation for non-NPC slots and, for a new reward, opens CardDetail. isEffectPlaying
 * stays true until that window closes or the animation ends, so the owner can play the slots one
 * at a time.
 */
using System.Collections;
using UnityEngine;
using ui.common;
using ui.home;

namespace ui.result
{
    public class FameBonusSingleDisp : INSMonoBehaviour
    {
        public bool isEffectPlaying { get; private set; }

        [SerializeField, Label("パーティ名")]
        private UILabel playerNameLabel = null;

        [SerializeField, Label("アーサー画像")]
        private UISprite arthurFaceSprite = null;

        [SerializeField, Label("リーダーカードリンク")]
        private Transform leaderCardLink = null;

        [SerializeField, Label("報酬表示ルート")]
        private Transform rewardIconRoot = null;

        [SerializeField, Label("報酬カードリンク")]
        private Transform rewardCardLink = null;

        [SerializeField, Label("報酬アイテムリンク")]
        private Transform rewardItemLink = null;

        [SerializeField, Label("NPCアイコン")]
        private UISprite npcIconSprite = null;

        [SerializeField, Label("報酬アイテムスロットスプライト")]
        private UISprite rewardItemSlotSprite = null;

        [SerializeField, Label("報酬受け取りアニメーション")]
        private Animation rewardAnimation = null;

        [SerializeField, Label("NPCフィルタ")]
        private GameObject npcFilter = null;

        private CardIcon20_00 leaderCardIcon;
        private CardIcon20_00 rewardCardIcon;
        private ItemIcon10_00 rewardItemIcon;

        private FameBonusWindow.FameBonusInfo fameBonusInfo;

        /// <summary>
        /// {0:d2} pads the arthur type value to two digits, so value 3 gives
        /// "Result_FriendFace03_00".
        /// </summary>
        private static readonly string ArthurFaceSpriteNameFormat = "Result_FriendFace{0:d2}_00";

        private bool isLoadEnd = false;

        private void Awake()
        {
            // The face stays hidden until SetBonusInfo has given it a sprite name.
            arthurFaceSprite.gameObject.SetActive(false);
        }

        public bool Initialize()
        {
            // A null load result returns early and leaves that icon null, so isLoadEnd is never
            // raised for this slot.
            UIMgr.create2DAsync("Card/Card20_00", leaderCardLink, obj => {
                if (obj == null)
                {
                    return;
                }

                leaderCardIcon = obj.GetComponent<CardIcon20_00>();

                WidgetChildColorChange[] colors = obj.GetComponentsInChildren<WidgetChildColorChange>();
                foreach (var color in colors)
                {
                    color.enabled = false;
                }

                obj.SetActive(false);

                // The three loads can finish in any order, so each callback checks all three icons
                // and whichever finishes last sets the flag.
                if (leaderCardIcon != null &&
					rewardCardIcon != null &&
					rewardItemIcon != null )
                {
                    isLoadEnd = true;
                }
            }, this);

            UIMgr.create2DAsync("Card/Card20_00", rewardCardLink, obj => {
                if (obj == null)
                {
                    return;
                }

                rewardCardIcon = obj.GetComponent<CardIcon20_00>();

                WidgetChildColorChange[] colors = obj.GetComponentsInChildren<WidgetChildColorChange>();
                foreach (var color in colors)
                {
                    color.enabled = false;
                }

                obj.SetActive(false);

                    
                if (leaderCardIcon != null &&
					rewardCardIcon != null &&
					rewardItemIcon != null )
                {
                    isLoadEnd = true;
                }
            }, this);

            UIMgr.create2DAsync("Item/Item10_00", rewardItemLink, obj => {
                if (obj == null)
                {
                    return;
                }

                rewardItemIcon = obj.GetComponent<ItemIcon10_00>();

                WidgetChildColorChange[] colors = obj.GetComponentsInChildren<WidgetChildColorChange>();
                foreach (var color in colors)
                {
                    color.enabled = false;
                }

                obj.SetActive(false);

                if (leaderCardIcon != null &&
					rewardCardIcon != null &&
					rewardItemIcon != null )
                {
                    isLoadEnd = true;
                }
            }, this);

            // Returns true at once; completion of the loads is reported only through
            // IsInitialized.
            return true;
        }

        public bool IsInitialized()
        {
            return isLoadEnd;
        }

        public void SetBonusInfo(FameBonusWindow.FameBonusInfo bonus_info)
        {
            this.fameBonusInfo = bonus_info;

            playerNameLabel.text = fameBonusInfo.playerName;

            leaderCardIcon.gameObject.SetActive(true);
            leaderCardIcon.setDataFromID(fameBonusInfo.leaderCardId);
            leaderCardIcon.setFame(fameBonusInfo.leaderCardFame);
            
            // Switches the leader icon to show the fame value that setFame just stored.
            leaderCardIcon.viewMode = CardIcon20_00.ViewMode.Fame;
            
            npcIconSprite.gameObject.SetActive(fameBonusInfo.is_npc);
            arthurFaceSprite.gameObject.SetActive(true);

            if (fameBonusInfo.is_npc)
            {
                npcFilter.SetActive(true);
            }
            else
            {
                npcFilter.SetActive(false);
            }

            arthurFaceSprite.spriteName = string.Format(ArthurFaceSpriteNameFormat, (int)bonus_info.arthurType);

            // With a reward, RewardDispSetter receives both icons, and the New marker is set only
            // for card reward types, from reward_info.is_new being nonzero.
            if (fameBonusInfo.reward_info != null)
            {
                RewardDispSetter.SetRewardDisp(fameBonusInfo.reward_info.reward, rewardItemIcon, rewardCardIcon, false);

                switch ((REWARD_TYPE)fameBonusInfo.reward_info.reward.type)
                {
                    case REWARD_TYPE.CARD:
                    case REWARD_TYPE.CARD_STACK:
                        rewardCardIcon.setNewIconVisible(fameBonusInfo.reward_info.is_new != 0);
                        break;
                }
            }
            else
            {
                // Without a reward, NPC slots get the Base2_00 slot sprite with the animation
                // object hidden, player slots get Base2_01 with it shown, and both reward icons
                // are hidden.
                if (fameBonusInfo.is_npc)
                {
                    rewardItemSlotSprite.spriteName = "Result_FameBonusBase2_00";
                    rewardAnimation.gameObject.SetActive(false);
                }
                else
                {
                    rewardItemSlotSprite.spriteName = "Result_FameBonusBase2_01";
                    rewardAnimation.gameObject.SetActive(true);
                }

                rewardCardIcon.gameObject.SetActive(false);
                rewardItemIcon.gameObject.SetActive(false);
            }
        }

        public void PlayEffect()
        {
            // NPC slots end at once with no effect, so the window's loop moves straight on to the
            // next slot.
            if (fameBonusInfo.is_npc)
            {
                isEffectPlaying = false;
                return;
            }

            isEffectPlaying = true;
            StartCoroutine(PlayEffectCoroutine());
        }

        IEnumerator PlayEffectCoroutine()
        {
            rewardAnimation.Play();

            rewardIconRoot.gameObject.SetActive(true);
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_Meisei00", rewardIconRoot, 0f);

            // Polls once per frame until the reward animation stops.
            while (rewardAnimation.isPlaying)
            {
                yield return null;
            }

            // Only a new reward opens CardDetail; other cases finish right after the animation.
            if (fameBonusInfo.reward_info != null &&
				fameBonusInfo.reward_info.is_new != 0)
            {
                CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
                long id = 0;
                // The card id comes from uniqid[0] when that exists and is nonzero; otherwise
                // reward_typeid is used, so uniqid {0} falls back to reward_typeid.
                if (fameBonusInfo.reward_info.uniqid != null &&
					fameBonusInfo.reward_info.uniqid.Length > 0 && 
					fameBonusInfo.reward_info.uniqid[ 0 ] != 0)
                {
                    id = fameBonusInfo.reward_info.uniqid[ 0 ];
                }
                else
                {
                    id = fameBonusInfo.reward_info.reward.reward_typeid;
                }

				TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(
		            card_mgr.GetCardInfoFromID(
						id
					) ,
		            false , 
		            ARTHUR_TYPE.NULL ,
		            JOB_TYPE.NULL
				);
                TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(
					CardDetail.DecisionButtonType.Ok,
					true,
					1,
					CardDetail.BackButtonType.None
				);
                // isEffectPlaying clears only when the detail window closes, which keeps the owner
                // waiting while the card is viewed.
                TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = ()=> {
                    isEffectPlaying = false;
                };
            }
            else
            {
                isEffectPlaying = false;
            }
        }
    }
}
