/*
 * Runs the experience-fusion screen: it shows the chosen base card, its materials, the exp gain
 * and the cost, checks whether fusion may start, sends the request and handles the reply. The
 * screen methods keep no selection state of their own. They read the shared CardFusionDataPool, so
 * UpdateUI, IsFusionable and SendFusionInfo all see the same base and material arrays. Open plays
 * the in animations and marks the screen open only once they finish. SendFusionInfo registers
 * OnExpFusionReceive before sending, and that handler updates user and card data, clears the used
 * selections and changes scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using fusion;
using ui.common;

/// <summary>
/// A plain serializable class with no MonoBehaviour base, so its parts are wired through the
/// inspector fields below and its coroutines are started on baseCardUpdater.
/// </summary>
[System.Serializable]
internal class ExpFusionUI : FusionBaseUI
{
    [SerializeField] private FusionCommonUI commonUI;
    [SerializeField] private Animation baseSelectAnimation;
    [SerializeField] private BaseCardUpdater baseCardUpdater;
    [SerializeField] private MaterialCardUpdater materialUpdater;
    [SerializeField] private ExpDisplayUpdater expUpdater;
    [SerializeField] private MoneyDisplayUpdater moneyUpdater;

	private MultiImageChangeButton viewModeChangeButton_;
    public MultiImageChangeButton viewModeChangeButton {
		get {
			// Found on first read among the children of the common UI's switch button object, then
			// cached for later reads.
			if (viewModeChangeButton_ == null) {
            	viewModeChangeButton_ = commonUI.switchButtonAnimation.gameObject.GetComponentInChildren<MultiImageChangeButton>();
			}
			return viewModeChangeButton_;
		}
		private set {
			viewModeChangeButton_ = value;
		}
	}

    /// <summary>
    /// Assigned only when the asynchronous load in Initialize completes with a non-null object;
    /// Release destroys it.
    /// </summary>
    private ui.cmn.CmnWindow06 errorWindow;

    //--------------------------------------------------
    // 処理
    //--------------------------------------------------
    public override bool Initialize()
    {
        // The window loads asynchronously, so Initialize returns true before errorWindow exists.
        UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) => {
            // A failed load leaves errorWindow null and skips all setup.
            if (obj == null) {
                return;
            }
            
            errorWindow = obj.GetComponent<ui.cmn.CmnWindow06>();
            
            errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
            errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
            // The single center button only closes the window again.
            errorWindow.onCenterButtonFunc += () => {
                errorWindow.Close();
            };
            
            // Stays hidden until IsFusionable finds an error.
            obj.SetActive(false);
        }, this);
        return true;
    }
    public override void Release()
    {
        if (errorWindow != null) {
            GameObject.Destroy(errorWindow.gameObject);
            errorWindow = null;
        }
    }

    //--------------------------------------------------
    // アニメーション管理
    //--------------------------------------------------
    public override void Open()
    {
        // Unlike the base Open, IsOpen is not set here; WaitInAnimation sets it once the
        // base-select animation stops.
        PlayInAnimation();
    }
    public override void Close()
    {
        // Cleared before the out animation starts, so the screen counts as closed while it is
        // still animating out.
        IsOpen = false;

        PlayOutAnimation();
    }
    protected override void PlayInAnimation()
    {
        commonUI.Open();
        commonUI.OpenFusionMenu();

        baseSelectAnimation.Play("Cmn_Std_In01_00");
        
        // The wait is started on baseCardUpdater because this class cannot run coroutines itself.
        baseCardUpdater.StartCoroutine(WaitInAnimation());
    }
    private IEnumerator WaitInAnimation()
    {
        // Polls once per frame until the in animation stops.
        while (baseSelectAnimation.isPlaying) {
            yield return null;
        }
        IsOpen = true;
    }
    protected override void PlayOutAnimation()
    {
        commonUI.Close();
        commonUI.CloseFusionMenu();

        baseSelectAnimation.Play("Cmn_Std_Out01_00");
        
        baseCardUpdater.StartCoroutine(WaitOutAnimation());
    }
    private IEnumerator WaitOutAnimation()
    {
        while (baseSelectAnimation.isPlaying) {
            yield return null;
        }
    }

    //--------------------------------------------------
    // UI更新
    //--------------------------------------------------
    public override void UpdateUI()
    {
        var fusion_data  = ServiceLocator<CardFusionDataPool>.Instance;
        var baseUniqueID = fusion_data.expBaseUniqueID;
        
        baseCardUpdater.UpdateBaseCard(baseUniqueID);
        // The material updater receives both parallel arrays so it can show owned and unowned
        // material slots.
        materialUpdater.UpdateMaterial(baseUniqueID, fusion_data.expMaterialUniqueIDArray, fusion_data.expMaterialCardIDArray);
        
        var cardMgr = ServiceLocator<CardMgr>.Instance;
        var baseCard = cardMgr.GetCardInfoFromUniqID(baseUniqueID);
        var materialCardList = new List<proto.CardInfo>();
        
        // The two material arrays are parallel. A slot with a nonzero unique ID is an owned card
        // looked up by that ID, and a zero slot is resolved from the card ID at the same index.
        // For example, unique IDs [105, 0] with card IDs [7, 300] give owned card 105 and a card
        // looked up by ID 300. The card ID array must be at least as long as the unique ID array.
        for (int i = 0, num = fusion_data.expMaterialUniqueIDArray.Length; i < num; ++i) {
            var materialCard = (fusion_data.expMaterialUniqueIDArray[i] != 0) ? cardMgr.GetCardInfoFromUniqID(fusion_data.expMaterialUniqueIDArray[i]) : cardMgr.GetCardInfoFromID(fusion_data.expMaterialCardIDArray[i]);
            materialCardList.Add(materialCard);
        }
        
        expUpdater.UpdateDisp(baseCard, materialCardList.ToArray());
        // The price is computed from the unique ID array alone, zero slots included.
        moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcExpPrice(baseUniqueID, fusion_data.expMaterialUniqueIDArray));

		// selectedIndex is cast straight to a ViewMode, so the button's image order must match the
		// enum order.
		materialUpdater.ChangeViewMode((CardIcon20_00.ViewMode)viewModeChangeButton.selectedIndex);
    }

	public override void ChangeViewMode(CardIcon20_00.ViewMode view_mode)
	{
		materialUpdater.ChangeViewMode(view_mode);
	}

	public override string CreateCautionText(List<WarningType> warning_list)
	{
		var caution_text = string.Empty;

		caution_text = FusionChecker.CreateExpFusionCautionText(warning_list);

		// An empty checker result is returned as is; otherwise it is wrapped as header string,
		// blank line, warnings, line break, footer string.
		if (!string.IsNullOrEmpty(caution_text)) {
			caution_text = StrTable.getString(210, 0, 2) + "\n\n" + caution_text + "\n" + StrTable.getString(210, 0, 3);
		}
		return caution_text;
	}

    public override void SendFusionInfo()
    {
        // The reply handler is attached before the request goes out so the response is caught.
        CardFusionSender.expFusionReceiveFunc += OnExpFusionReceive;
        var fusion_datas  = ServiceLocator<CardFusionDataPool>.Instance;
        
        var uidList = new List<long>();
        var cardIDList = new List<int>();
        
        // Materials are split by the same rule as UpdateUI: nonzero unique IDs go to uidList and
        // zero slots contribute their card ID. With unique IDs [105, 0, 106] and card IDs [7, 300,
        // 8], the request carries [105, 106] and [300].
        foreach (var data in fusion_datas.expMaterialUniqueIDArray.Select((id, i) => new {id = id, i = i})) {
            if (data.id == 0) {
                cardIDList.Add(fusion_datas.expMaterialCardIDArray[data.i]);
            }
            else {
                uidList.Add(data.id);
            }
        }
        
        CardFusionSender.ExpFusionSend(fusion_datas.expBaseUniqueID, uidList.ToArray(), cardIDList.ToArray());
    }
    private void OnExpFusionReceive(proto.CardFusionReceiveData receive_data, proto.CommonReceiveData receive_cmndata)
    {
        // A nonzero result code shows the default error dialog with the go-to-title callback and
        // leaves the pool, user data and selections unchanged.
        if (receive_cmndata.res_code != 0) {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref receive_cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }
        
        var fusion_data = ServiceLocator<CardFusionDataPool>.Instance;
        
        // FusionResult.Awake reads this value to pick the exp result controller.
        fusion_data.fusionResultType = FusionResultType.Exp;
        TSingleton<GameMgr>.getInstance.user_info.card_num = receive_data.card_num;
        TSingleton<GameMgr>.getInstance.user_info.gold = receive_data.gold;
        fusion_data.expFusionReceiveData = receive_data;
        // The base card is cloned before updateCardInfo writes the server's version. The pool then
        // keeps the card from before fusion in oldCardInfo and the new one in
        // expFusionReceiveData. Reversing these two steps would capture the updated card instead.
        fusion_data.oldCardInfo = CardUtility.CloneCardInfo(ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(fusion_data.expBaseUniqueID));
        ServiceLocator<CardMgr>.Instance.updateCardInfo(fusion_data.expFusionReceiveData.base_card);
        // Counts the card ID array, which has one entry per material slot, owned or not.
        fusion_data.useMaterialNum = fusion_data.expMaterialCardIDArray.Length;

        // The base stays selected only while its new level is below its maximum. For example, lv
        // 30 with lv_max 30 clears it, while lv 29 keeps it.
        if (!IsRemainingBaseCard(receive_data.base_card)) {
            fusion_data.ClearExpBaseArray();
        }
        // Materials are cleared on every successful reply, whatever happens to the base.
        fusion_data.ClearExpMaterialArray();
        
        // The scene change comes last, after the pool and user data hold the result.
        TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(17, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT);
    }

    public override bool IsFusionable()
    {
        var fusion_data  = ServiceLocator<CardFusionDataPool>.Instance;
        var baseUniqueID = fusion_data.expBaseUniqueID;
        
        // ErrorType.None means the fusion may proceed; any other value opens the error window with
        // matching text.
        var result = FusionChecker.IsExpFusionable(baseUniqueID, fusion_data.expMaterialUniqueIDArray);
        
        if (result != ErrorType.None) {
            errorWindow.SetBodyText(GetErrorText(result));
            errorWindow.Open();
        }
        
        return result == ErrorType.None;
    }

    private string GetErrorText(ErrorType error_type)
    {
        var id = error_type;
        
        // Only these four error types have text; any other value yields null.
        switch (id) {
        case ErrorType.LessTenType:
            return StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 1));
        case ErrorType.NoMoney:
            return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 0);
        case ErrorType.NoBase:
            return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 1);
        case ErrorType.NoMaterial:
            return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 2);
        default:
            return null;
        }
    }
    public override void OpenFusionMenu()
    {
        commonUI.OpenFusionMenu();
    }
    public override void CloseFusionMenu()
    {
        commonUI.CloseFusionMenu();
    }
    
    /// <summary>
    /// True while the updated base's level is still below lv_max, that is, it has not reached its
    /// cap.
    /// </summary>
    private bool IsRemainingBaseCard(proto.CardInfo new_base)
    {
        return (new_base.lv < new_base.lv_max);
    }
}
