/*
 * Window listing fame bonuses for four arthur types, with one FameBonusSingleDisp per slot.
 * DoInitialize runs two async loads of the card and item prefabs, each bracketed by InitWait and
 * InitWaitEnd, then starts each slot's own icon loads; IsInitialized reports whether every slot
 * has finished. SetRewards builds one FameBonusInfo per arthur type in a fixed order and hands
 * them to the slots by index. After the open animation ends, PlayBonusEffect runs the slot effects
 * one after another, and isDirectionEnd becomes true after the last one.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ui.cmn;
using ui.common;
using ui.home;

namespace ui.result
{
    public class FameBonusWindow : CmnWindowBase
    {
        public class FameBonusInfo
        {
            public string playerName;
            public ARTHUR_TYPE arthurType;
            public int leaderCardId;
            public int leaderCardFame;
            public proto.ResultRewardInfo reward_info;
            public bool is_npc;
        }

        [SerializeField, Label("メンバーごとの表示要素")]
        private FameBonusSingleDisp[] fameBonusDisps = null;

        private List<FameBonusInfo> bonusInfos = new List<FameBonusInfo>();

        public override string InAnimationName()
        {
            return "Cmn_Std_In02_00";
        }

        public override string OutAnimationName()
        {
            return "Cmn_Std_Out02_00";
        }

        public bool IsInitialized()
        {
            foreach (var disp in fameBonusDisps)
            {
                if (disp.IsInitialized() == false)
                {
                    return false;
                }
            }

            return true;
        }

        protected override bool DoInitialize()
        {
            InitWait();
			// The loaded object is destroyed at once, and InitWaitEnd runs on both success and
			// failure so every InitWait is matched.
			UIMgr.create2DAsync( "Card/Card20_00" , null , (GameObject obj)=>{
				if( obj == null ) {
					InitWaitEnd();
					return ;
				}
				Destroy( obj );
				InitWaitEnd();
				return ;
			} , this );

            InitWait();
			UIMgr.create2DAsync( "Item/Item10_00" , null , (GameObject obj)=>{
				if( obj == null ) {
					InitWaitEnd();
					return ;
				}
				Destroy( obj );
				InitWaitEnd();
				return ;
			} , this );
            
            foreach (var disp in fameBonusDisps)
            {
                disp.Initialize();
            }

            isBackButtonAutoClose = false;
            return true;
        }

        protected override void DoOpen()
        {
            // Subscribing here and unsubscribing in DoClose keeps one PlayBonusEffect subscription
            // per open and close pair.
            endedOpenAnimationFunc += PlayBonusEffect;
        }

        protected override void DoClose()
        {
            endedOpenAnimationFunc -= PlayBonusEffect;
        }

        public void SetRewards(ResultMgr.TeamBattleResultData.FAME fame_info, proto.FriendUserInfo[] member_infos)
        {
            if (member_infos == null)
            {
                return;
            }

            // This order fixes the slot layout: slot 0 is MERCENARY, then MILLIONAIRE, THIEF and
            // SINGER.
            ARTHUR_TYPE[] arthur_order = {
                ARTHUR_TYPE.MERCENARY, ARTHUR_TYPE.MILLIONAIRE, ARTHUR_TYPE.THIEF, ARTHUR_TYPE.SINGER
            };

            bonusInfos.Clear();
            foreach (var arthur_type in arthur_order)
            {
                var bonus_info = new FameBonusInfo();

                proto.FriendUserInfo info = member_infos.FirstOrDefault(info_ => (info_.arthur_type == (int)arthur_type));

                // When no member has this arthur type, the slot shows the local user's name,
                // selected deck arthur type and leader card.
                if (info == null)
                {
                    bonus_info.playerName = TSingleton<GameMgr>.getInstance.user_info.name;

                    var card_mgr = ServiceLocator<CardMgr>.Instance;
                    bonus_info.arthurType = (ARTHUR_TYPE)card_mgr.select_deck_arthur_type;
                    bonus_info.leaderCardId = card_mgr.select_deck_leader_card.cardid;
                    bonus_info.leaderCardFame = card_mgr.select_deck_leader_card.fame;
                }
                else
                {
                    bonus_info.playerName = info.name;

                    bonus_info.arthurType = (ARTHUR_TYPE)info.arthur_type;
                    bonus_info.leaderCardId = info.leader_cardid;
                    bonus_info.leaderCardFame = info.leader_card_fame;
                }

                bonus_info.reward_info = null;
                if (fame_info.rewards != null)
                {
                    // When rewards is null or nothing matches, reward_info stays null and the slot
                    // shows its empty reward base.
                    var reward = fame_info.rewards.FirstOrDefault(info_ => (info_.arthur_type == (int)arthur_type));
                    if (reward != null)
                    {
                        bonus_info.reward_info = reward.result_reward;
                    }
                }

                // npc_flags is indexed by arthur type value minus one, so type value 1 reads
                // npc_flags[0].
                bonus_info.is_npc = fame_info.npc_flags[(int)arthur_type - 1];

                // bonusInfos is cleared at the start of each call, so slots read this call's four
                // entries.
                bonusInfos.Add(bonus_info);
            }

            // Pairs slot i with bonusInfos[i], so each slot index needs an entry among the four
            // built above.
            foreach (var data in fameBonusDisps.Select((disp, idx) => new { disp = disp, idx = idx }))
            {
                data.disp.SetBonusInfo(bonusInfos[data.idx]);
            }

            var changeColor =  GetComponent<WidgetChildColorChange>();
            // Refreshes the window's color-change widget list after the slots have changed their
            // contents.
            changeColor.updateWidgetList(true);
        }

        private bool isEffectEnd = false;
        public bool isDirectionEnd()
        {
            return isEffectEnd;
        }

        private void PlayBonusEffect()
        {
            StartCoroutine(PlayBonusEffectCoroutine());
        }

        private IEnumerator PlayBonusEffectCoroutine()
        {
            // Reset first so that a repeated run reports not ended until every slot has finished.
            isEffectEnd = false;
            foreach (var disp in fameBonusDisps)
            {
                disp.PlayEffect();

                // Waits on each slot in turn, so a slot whose CardDetail window is open holds back
                // the later slots.
                while (disp.isEffectPlaying)
                {
                    yield return null;
                }
            }
            isEffectEnd = true;
        }
    }
}
