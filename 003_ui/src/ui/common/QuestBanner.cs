/*
 * Banner that starts a quest through a QuestExecutor when clicked and reports the quest window's
 * open and close through two events. Both delegates start as empty lambdas, so they are invoked
 * without null checks. SetQuestInfo must run before a click. Each click subscribes to the
 * executor's end event, and OnCompleteQuestProcess unsubscribes after raising the close event.
 */
using UnityEngine;

namespace ui.common
{
	public class QuestBanner : INSMonoBehaviour
    {
        private System.Action OnOpenQuestWindow = () => { };

	    public event System.Action OnOpenQuestWindowCallback
        {
            add     { OnOpenQuestWindow  += value; }
            remove  { OnOpenQuestWindow  -= value; }
        }

        private System.Action OnCloseQuestWindow = () => { };

        public event System.Action OnCloseQuestWindowCallback
        {
            add { OnCloseQuestWindow  += value; }
            remove { OnCloseQuestWindow  -= value; }
        }

        [SerializeField] private UILabel questTitle;

        private proto.QuestReceiveInfo questInfo;
        private QuestExecutor           questExecutor;


        public void SetQuestInfo(proto.QuestReceiveInfo quest_info, QuestExecutor quest_executor)
        {
            questInfo      = quest_info;
            questTitle.text = StrTable.convTag(questInfo.title);

            questExecutor  = quest_executor;
        }

        public void OnClick()
        {
            OnClickBanner(null);
        }

        private void OnClickBanner(GameObject banner)
        {
            // Subscribed before ExecQuest so that an end raised during that call is still
            // received.
            questExecutor.OnEndedQuestProcessFunc += OnCompleteQuestProcess;
            questExecutor.ExecQuest(questInfo);

            OnOpenQuestWindow();
        }

        private void OnCompleteQuestProcess()
        {
            OnCloseQuestWindow();
            
            // Unsubscribed after each completion so repeated clicks do not stack handlers.
            questExecutor.OnEndedQuestProcessFunc -= OnCompleteQuestProcess;
		}
	}
}
