/*
 * Runs quest popups one after another in a tutorial window prefab and reports through three events
 * when an order step, a clear step or the whole run starts or ends. ExecQuest with home data walks
 * the quests array by questProcessCount. It opens one clear window per entry and steps on when
 * each window's close animation ends. ExecQuest with a receive info opens a single receive window.
 * Windows load asynchronously and are filled either at once or after they finish initialising, and
 * Release destroys any window still held.
 */
using proto;
using ui.home;
using UnityEngine;
using System.Runtime.CompilerServices;

public class QuestExecutor
{
    private GameObject receiveWindow;
    private GameObject clearWindow;
	/// <summary>
	/// Each backing delegate starts as an empty delegate, so invoking it needs no null check even
	/// with no subscribers.
	/// </summary>
	private System.Action onStartOrderQuestProcess = delegate
	{
	};
	private System.Action onStartClearQuestProcess = delegate
	{
	};
	private System.Action onEndedQuestProcess = delegate
	{
	};
	public event System.Action OnStartOrderQuestProcessFunc
	{
		// Synchronized makes add and remove lock on this instance, so concurrent subscriptions do
		// not lose updates to the delegate.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.onStartOrderQuestProcess += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.onStartOrderQuestProcess -= value;
		}
	}
	public event System.Action OnStartClearQuestProcessFunc
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.onStartClearQuestProcess += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.onStartClearQuestProcess -= value;
		}
	}
	public event System.Action OnEndedQuestProcessFunc
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.onEndedQuestProcess += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.onEndedQuestProcess -= value;
		}
	}
    /// <summary>
    /// Quest list and current index shared by ExecQuest, OpenClearQuestWindow and
    /// EndQuestProcessOnce; the index points at the quest whose window is current.
    /// </summary>
    private QuestInfo[] questInfos;
    private int questProcessCount;

    public void Release()
    {
        if (this.receiveWindow != null)
        {
            Object.Destroy(this.receiveWindow);
            this.receiveWindow = null;
        }
        if (this.clearWindow != null)
        {
            Object.Destroy(this.clearWindow);
            this.clearWindow = null;
        }
    }
    public void ExecQuest(HomeShowReceiveData home_data)
    {
        // Resetting the index lets a new run start from the first quest; a null or empty list ends
        // at once without opening any window.
        this.questProcessCount = 0;
        this.questInfos = home_data.quests;
        if (this.questInfos == null || this.questInfos.Length == 0)
        {
            this.onEndedQuestProcess();
        }
        else
        {
            this.OpenClearQuestWindow(this.questInfos[this.questProcessCount]);
        }
    }

    public void ExecQuest(QuestReceiveInfo receive_info)
    {
        // A null receive info reports the end right away and raises no start event.
        if (receive_info == null)
        {
            this.onEndedQuestProcess();
        }
        else
        {
            this.OpenReceiveQuestWindow(receive_info);
        }
    }

    private void OpenReceiveQuestWindow(QuestReceiveInfo quest_info)
    {
        this.onStartOrderQuestProcess();
        // The window arrives later through this callback; if it failed to load, the callback stops
        // here and no close handler or further step is attached.
        UIMgr.create2DAsync("Home_TutorialWindow", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            this.receiveWindow = obj;
            if (obj == null)
            {
                return;
            }
            // The window stays inactive until its content is set and Open is called.
            this.receiveWindow.SetActive(false);
            TutorialWindow component = this.receiveWindow.GetComponent<TutorialWindow>();
            if (component.isInitializeComplete)
            {
                // Only the first reward is passed on, or null when there is none, together with
                // the quest's feature flag.
                component.SetRewardInfo((quest_info.reward == null) ? null : quest_info.reward[0], quest_info.feature_flag);
                component.SetTutorialText(quest_info.description);
                component.SetCommentTexts(quest_info.receive_comment);
                // Closing the receive window destroys it and ends the whole run, since a receive
                // run has a single window.
                component.endedCloseAnimationFunc += delegate
                {
                    Object.Destroy(this.receiveWindow);
                    this.FinishQuestProcess();
                };
                component.Open();
                return;
            }
            // When not yet initialised, reward setup and Open wait for the init callback, while
            // text, comments and the close handler are attached now.
            component.OnCompleteInitializeCallback += delegate
            {
                component.SetRewardInfo((quest_info.reward == null) ? null : quest_info.reward[0], quest_info.feature_flag);
                component.Open();
            };
            component.SetTutorialText(quest_info.description);
            component.SetCommentTexts(quest_info.receive_comment);
            component.endedCloseAnimationFunc += delegate
            {
                Object.Destroy(this.receiveWindow);
                this.FinishQuestProcess();
            };
        });
    }

	private void OpenClearQuestWindow(QuestInfo quest_info)
	{
		// A quest without clear data opens no window and moves straight on to the next entry.
		if (quest_info.clear_quest == null)
		{
			this.EndQuestProcessOnce();
		}
		else
		{
            // Only the first clear entry of the quest is shown.
            QuestClearInfo questClearInfo = quest_info.clear_quest[0];
            QuestData questData = TSingleton<QuestDataContainer>.getInstance.getQuestData((int)questClearInfo.questid);
            this.onStartClearQuestProcess();
            UIMgr.create2DAsync("Home_TutorialWindow", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
			{
				this.clearWindow = obj;
				if (obj == null)
				{
					return;
				}
				this.clearWindow.SetActive(false);
				TutorialWindow component = this.clearWindow.GetComponent<TutorialWindow>();
				if (component.isInitializeComplete)
				{
                    ResultRewardInfo[] reward = questClearInfo.reward;
                    component.SetRewardInfo((reward == null) ? null : reward[0].reward, questClearInfo.feature_flag);
                    component.SetTutorialText(questClearInfo.description);
                    component.SetCommentTexts(questClearInfo.clear_comment);
					// The clear effect plays once the open animation ends; closing then advances
					// to the next quest through EndQuestProcessOnce.
					component.endedOpenAnimationFunc += new System.Action(component.PlayClearEffect);
					component.endedCloseAnimationFunc += delegate
					{
						Object.Destroy(this.clearWindow);
						this.EndQuestProcessOnce();
					};
					component.Open();
					return;
				}
				component.OnCompleteInitializeCallback += delegate
				{
                    ResultRewardInfo[] reward = questClearInfo.reward;
                    component.SetRewardInfo((reward == null) ? null : reward[0].reward, questClearInfo.feature_flag);
					component.Open();
				};
                component.SetTutorialText(questClearInfo.description);
		        component.SetCommentTexts(questClearInfo.clear_comment);
		        component.endedOpenAnimationFunc += new System.Action(component.PlayClearEffect);
		        component.endedCloseAnimationFunc += delegate
		        {
		        	Object.Destroy(this.clearWindow);
		        	this.EndQuestProcessOnce();
		        };
			});
            // This check runs as soon as create2DAsync returns, without waiting for the window,
            // and sends CardShowSend for no feature or for the three listed feature types.
            CSharpExtension.Tuple<bool, FEATURE_TYPE> featureType = QuestUtility.GetFeatureType(quest_info.clear_quest[0].feature_flag);
            if (featureType.second == FEATURE_TYPE.NONE || featureType.second == FEATURE_TYPE.ARTHUR_MILLIONAIRE || featureType.second == FEATURE_TYPE.ARTHUR_THIEF || featureType.second == FEATURE_TYPE.ARTHUR_SINGER)
            {
                ServiceLocator<CardMgr>.Instance.CardShowSend();
            }
		}
	}
	/// <summary>
	/// Advances the index and opens the next quest, or raises the end event once past the last one;
	/// it relies on questInfos set by the home-data ExecQuest. With three quests, the closes at
	/// index 0 and 1 open entries 1 and 2, and the third close reaches 3 and finishes.
	/// </summary>
	public void EndQuestProcessOnce()
	{
		this.questProcessCount++;
		if (this.questProcessCount >= this.questInfos.Length)
		{
			this.FinishQuestProcess();
			return;
		}
		this.OpenClearQuestWindow(this.questInfos[this.questProcessCount]);
	}
	/// <summary>
	/// The one place that raises the end event for both receive and clear runs once their windows
	/// have played out.
	/// </summary>
	private void FinishQuestProcess()
	{
		this.onEndedQuestProcess();
	}
}
