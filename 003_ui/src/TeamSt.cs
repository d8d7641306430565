/*
 * Scene base for team battle. It registers the deck-select scene and requests card and item data
 * before base initialisation. It also offers leaving to home, which first deletes the TeamBtMgr
 * singleton and disconnects the battle server. Two checks turn a non-zero res_code into an error
 * dialog, and some codes also send the user to home or to GoToTopPage, which subclasses override.
 */
using UnityEngine;
using proto;

public class TeamSt : SceneBaseBehaviour
{
    protected override void registAddScenes()
    {
        base.registAddScenes();

        // Adds DeckSl to this scene's add-scene list; OpenDeck and CloseDeck rely on its
        // singleton.
        m_addscene_list.Add(new SceneBaseBehaviour.AddScene("DeckSl", true));
    }

    protected override void Awake()
    {
        // Both data requests are sent before base.Awake runs.
        ServiceLocator<CardMgr>.Instance.CardShowSend();
        ServiceLocator<ItemCache>.Instance.GetItemDataSend();

        base.Awake();
    }

    /// <summary>
    /// TeamBtMgr is deleted and the battle server disconnected only when each singleton instance
    /// exists.
    /// </summary>
    protected void Release()
    {
        if (TSingleton<TeamBtMgr>.getInstance != null)
        {
            TSingleton<TeamBtMgr>.delete();
        }

        if (TSingleton<BattlesvMgr>.getInstance != null)
        {
            TSingleton<BattlesvMgr>.getInstance.Disconnect(true, null);
        }
    }
    /// <summary>
    /// Does nothing here; the error checks call it, so a subclass decides where that goes.
    /// </summary>
    protected virtual void GoToTopPage()
    { }

    protected void GoToHome()
    {
        Release();
        // Release runs before the scene switch, so the team battle state does not outlive the
        // scene.
        TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(1, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);
    }

    protected void OpenDeck()
    {
        TSceneBaseBehaviourSingleton<DeckSl>.Instance.Open(DeckSl.OpenType.DeckSelect);
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.status.Close(null);
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(menu.Title.BattleSelectDeck, true);
    }

    protected void CloseDeck()
    {
        TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.status.Open(null);
    }

	/// <summary>
	/// Returns true when res_code is non-zero, after opening an error dialog. Boss-absent,
	/// battle-server-unavailable and maintenance codes go home once the dialog closes; other codes
	/// only close it.
	/// </summary>
	protected bool CheckProtoShowError(CommonReceiveData cmndata)
	{
		if (cmndata.res_code != 0) 
		{
			SV_ERR errorCode = (SV_ERR)cmndata.res_code;
			if(errorCode == SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR || errorCode == SV_ERR.TEAMBATTLE_BATTLESV_UNAVAILABLE || errorCode == SV_ERR.MAINTENANCE_READY)
            {
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) => 
                {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
					GoToHome();
				});
			}
			else
			{
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) => 
                {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				});
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true on any non-zero res_code. Boss, server, room, item-shortage and BP-shortage
	/// codes go to GoToTopPage; maintenance and expired solo-partner codes go home; card-size-over
	/// opens the card-limit dialog; every other code only closes its dialog.
	/// </summary>
	protected bool CheckProtoStartError(CommonReceiveData cmndata)
	{
		if (cmndata.res_code != 0) 
		{
			SV_ERR errorCode = (SV_ERR)cmndata.res_code;
			if(errorCode == SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR || errorCode == SV_ERR.TEAMBATTLE_BATTLESV_UNAVAILABLE || errorCode == SV_ERR.TEAMBATTLE_ROOM_NOT_FOUND)
			{
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) => 
                {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
					GoToTopPage();
				});
			}
			else if(errorCode == SV_ERR.CARD_SIZE_OVER)
			{
				TSingleton<DialogMgr>.Instance.openCardLimitErrorDialog();
			}
			else if(errorCode == SV_ERR.ITEM_NOTENOUGH || errorCode == SV_ERR.USER_NOTENOUGH_BP)
			{
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) => 
                {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
					GoToTopPage();
				});
			}
            else if (errorCode == SV_ERR.USER_COMMENT_NGWORD)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) => 
                {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				});
            }
            else if (errorCode == SV_ERR.MAINTENANCE_READY || errorCode == SV_ERR.TEAMBATTLE_SOLO_PARTNER_SHOW_EXPIRED)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) =>
                {
                    TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
					GoToHome();
                });
            }
            else
            {
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref cmndata, (GameObject obj) => 
                {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				});
			}
			return true;
		}
		return false;
	}
}
