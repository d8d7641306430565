/*
 * Runs the card evolution screen. It reads the chosen base card, the material slots and the chosen
 * evolution target from the shared CardFusionDataPool, then refreshes the base card, the target
 * list, the preview icon, the materials, the price and a status label from them. Initialize loads
 * the error window and the preview card object asynchronously, and UpdateUI and IsFusionable use
 * what those loads produce. SendFusionInfo registers OnEvoFusionReceive and sends the request.
 * That handler copies the server result into the pool and the user info, clears the selections and
 * switches to the result scene.
 */
using System.Collections.Generic;
using UnityEngine;
using ui;
using System;
using fusion;
using proto;
using scene;
[Serializable]
class EvoFusionUI : FusionBaseUI {
    [SerializeField]
    private FusionCommonUI commonUI;

    [SerializeField]
    private Animation baseSelectAnimation;
    [SerializeField]
    private BaseCardUpdater baseCardUpdater;
    [SerializeField]
    private EvoMaterialCardUpdater materialUpdater;
    [SerializeField]
    private ui.common.DynamicPicker evoList;

    [SerializeField]
    private MoneyDisplayUpdater moneyUpdater;

    //進化先情報表示用
    [SerializeField]
    private UILabel evoInfoLabel;
    /// <summary>
    /// Parent of the preview card icon for the evolution target. It is shown only while a base card
    /// exists, and its animation restarts on every refresh.
    /// </summary>
    [SerializeField]
    private Transform backCharaIconLink; //親であるObject
    [SerializeField]
    private WidgetChildColorChange backCharaColorChange;
    private GameObject evolutionLightEffect;

    /// <summary>
    /// Found inside the card object created in Initialize, so it stays null until that load
    /// finishes. UpdateUI dereferences it whenever a base card is set.
    /// </summary>
    private ui.common.PictImage backCharaIcon;

    //エラーメッセージ用
    private ui.cmn.CmnWindow06 errorWindow; //! エラーメッセージ用

    public override bool Initialize() {
        // The window is built once: the title and button text are set, the center button only
        // closes it, and the window starts hidden. If the load yields null, errorWindow stays
        // null.
        UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
            if (obj == null) { return; }
            errorWindow = obj.GetComponent<ui.cmn.CmnWindow06>();

            errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
            errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
            errorWindow.onCenterButtonFunc += () => { errorWindow.Close(); };

            obj.SetActive(false);
        }, this);

        //CardObj作成
        UIMgr.create2DAsync("Card/Card60_00", backCharaIconLink, (obj) => {
            if (obj == null) { return; }
            // GetComponentInChildren without includeInactive skips inactive objects. The parent is
            // switched on for the lookup and then put back in its earlier state.
            bool isActive = true;
            if (!backCharaIconLink.gameObject.activeSelf) {
                backCharaIconLink.gameObject.SetActive(true);
                isActive = false;
            }
            backCharaIcon = obj.GetComponentInChildren<ui.common.PictImage>();
            if (!isActive) {
                backCharaIconLink.gameObject.SetActive(false);
            }
        }, this);

        // Returns before either asynchronous load has completed.
        return true;
    }

    public override void Release() {
        if (errorWindow != null) {
            GameObject.Destroy(errorWindow.gameObject);
            errorWindow = null;
        }
    }

    //! UIを表示する
    protected override void PlayInAnimation() {
        commonUI.Open();
        baseSelectAnimation.Play("Cmn_Std_In01_00");
    }

    //! UIを非表示にする
    protected override void PlayOutAnimation() {
        commonUI.Close();
        baseSelectAnimation.Play("Cmn_Std_Out01_00");
    }

    //! UI更新処理
    public override void UpdateUI() {
        UpdateUI(false, false);
    }

    /// <summary>
    /// is_auto_material_set makes the material updater fill slots on its own instead of only
    /// redrawing them. is_base_change resets the chosen evolution target for a newly picked base.
    /// </summary>
    public void UpdateUI(bool is_auto_material_set, bool is_base_change) {
        CardFusionDataPool fusionDataPool = ServiceLocator<CardFusionDataPool>.Instance;

        long baseCardID = fusionDataPool.evoBaseUniqueID;

        //ベースカードの表示更新
        baseCardUpdater.UpdateBaseCard(baseCardID);

        CardInfo baseCardInfo = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(baseCardID);

        int evoListSelectIndex = fusionDataPool.selectEvoFutureIndex;

        // A null CardInfo means no base card is chosen. The list then shows a single item and the
        // preview is hidden.
        if (baseCardInfo != null) {
            CardEvoCsvData evoCsvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCardInfo.cardid);
            // The picker gets one entry per evolution target defined for the base card's id.
            evoList.setItemCount(evoCsvData.evo_infos.Length);

            if (is_base_change) {
                // A new base preselects its first GOD-type target, otherwise index 0. For example,
                // target types [NORMAL, GOD, GOD] give index 1, and the index is written to both
                // the pool and the local variable.
                int godIndex = System.Array.FindIndex<CardEvoCsvData.EvoInfo>(evoCsvData.evo_infos, info => info.type == EVOLUTION_TYPE.GOD);
                if (godIndex != -1) {
                    fusionDataPool.selectEvoFutureIndex = evoListSelectIndex = godIndex;
                } else {
                    fusionDataPool.selectEvoFutureIndex = evoListSelectIndex = 0;
                }

                evoList.setItemIndex(evoListSelectIndex, false);
            }

            // Without a base change, the stored index is used as is, so it must lie within
            // evo_infos.
            CardCsvData nextEvoCardCsvData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(evoCsvData.evo_infos[evoListSelectIndex].cardid);
            backCharaIconLink.gameObject.SetActive(true);
            backCharaIcon.setImage(nextEvoCardCsvData.pict_id.normal);
            backCharaColorChange.updateWidgetList(true);

            // Stopping before Play makes the animation start over rather than continue.
            backCharaIconLink.gameObject.animation.Stop();
            backCharaIconLink.gameObject.animation.Play();
        } else {
            evoList.setItemCount(1);
            backCharaIconLink.gameObject.SetActive(false);
        }

        evoList.updateItems();


        if (is_auto_material_set) {
            materialUpdater.AutoSetMaterial();
        } else {
            materialUpdater.UpdateMaterial();
        }
        // The price uses the same index as the preview. With no base card, that is whatever index
        // is stored in the pool.
        moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcEvoPrice(baseCardID, evoListSelectIndex));

        // The label gets the short message from GetSimpleErrorText, and the None result uses that
        // method's default entry.
        evoInfoLabel.text = GetSimpleErrorText(FusionChecker.IsEvoFusionable(baseCardID,
            fusionDataPool.evoMaterialUniqueIDArray, fusionDataPool.evoMaterialSelectCardIDArray, evoListSelectIndex));
    }

    //合成可能かどうかのチェックと同時にエラーメッセージ描画をします
    public void UpdateBaseAndMaterialUI() {

        CardFusionDataPool fusionDataPool = ServiceLocator<CardFusionDataPool>.Instance;

        long baseCardID = fusionDataPool.evoBaseUniqueID;

        //ベースカードの表示更新
        baseCardUpdater.UpdateBaseCard(baseCardID);

        materialUpdater.UpdateMaterial();

        evoInfoLabel.text = GetSimpleErrorText(FusionChecker.IsEvoFusionable(baseCardID,
            fusionDataPool.evoMaterialUniqueIDArray, fusionDataPool.evoMaterialSelectCardIDArray, fusionDataPool.selectEvoFutureIndex));
    }

    /// <summary>
    /// Empty when the checker produces no text. Otherwise the result is a header, a blank line, the
    /// warnings, a newline and a footer.
    /// </summary>
    public override string CreateCautionText(List<WarningType> warning_list) {
        string cautionText = string.Empty;
        cautionText = FusionChecker.CreateEvoFusionCautionText(warning_list);

        if (!string.IsNullOrEmpty(cautionText)) {
            cautionText = StrTable.getString(210, 0, 2) + "\n\n" + cautionText + "\n" +
                                              StrTable.getString(210, 0, 3);
        }
        return cautionText;
    }

    /// <summary>
    /// Expects a base card to be set, because its CardInfo is dereferenced without a check.
    /// </summary>
    public override void SendFusionInfo() {
        CardFusionDataPool fusionDataPool = ServiceLocator<CardFusionDataPool>.Instance;
        CardInfo baseCardInfo = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(fusionDataPool.evoBaseUniqueID);
        CardEvoCsvData evoCsvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCardInfo.cardid);

        int selected_index = fusionDataPool.selectEvoFutureIndex;

        List<long> unique_id_list = new List<long>();
        List<int> card_id_list = new List<int>();

        // Each slot adds at most one id, and an owned unique id takes precedence over a selected
        // card id. For example, unique ids [5,0,0] and card ids [0,7,0] send [5] and [7].
        for (int i = 0; i < Const.CARD_EVOLUTION_ADD_CARD_MAX; i++) {
            if (fusionDataPool.evoMaterialUniqueIDArray[i] != 0) {
                unique_id_list.Add(fusionDataPool.evoMaterialUniqueIDArray[i]);
            } else if (fusionDataPool.evoMaterialSelectCardIDArray[i] != 0) {
                card_id_list.Add(fusionDataPool.evoMaterialSelectCardIDArray[i]);
            }
        }

        // The handler is attached before sending so that the reply reaches OnEvoFusionReceive.
        CardFusionSender.evoFusionReceiveFunc += OnEvoFusionReceive;
        CardFusionSender.EvoFusionSend(fusionDataPool.evoBaseUniqueID,
            evoCsvData.evo_infos[selected_index].cardid,
            unique_id_list.ToArray(),
            card_id_list.ToArray());
    }

    private void OnEvoFusionReceive(CardEvolutionReceiveData receive_data, CommonReceiveData receive_cmndata) {
        // A nonzero result code opens an error dialog that leads back to the title, and the pool
        // is left unchanged.
        if (receive_cmndata.res_code != 0) {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref receive_cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        CardMgr cardMgr = ServiceLocator<CardMgr>.Instance;
        CardFusionDataPool fusionDataPool = ServiceLocator<CardFusionDataPool>.Instance;

        fusionDataPool.fusionResultType = FusionResultType.Evolution;

        TSingleton<GameMgr>.getInstance.user_info.card_num = receive_data.card_num;
        TSingleton<GameMgr>.getInstance.user_info.gold = receive_data.gold;

        fusionDataPool.evoFusionReceiveData = receive_data;

        CardInfo baseCardInfo = cardMgr.GetCardInfoFromUniqID(fusionDataPool.evoBaseUniqueID);
        CardEvoCsvData evoCsvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCardInfo.cardid);

        // The evolution type and a clone of the old card are taken before updateCardInfo replaces
        // the base card. The result scene can then compare the before and after states.
        fusionDataPool.evolutionType = evoCsvData.evo_infos[fusionDataPool.selectEvoFutureIndex].type;
        fusionDataPool.oldCardInfo = CardUtility.CloneCardInfo(cardMgr.GetCardInfoFromUniqID(fusionDataPool.evoBaseUniqueID));

        //ベースカード更新
        cardMgr.updateCardInfo(fusionDataPool.evoFusionReceiveData.base_card);

        // Counts only material entries with a nonzero card id. For example, ids [101,0,205] give
        // useMaterialNum 2.
        int batchCount = 0;
        foreach (CardEvoCsvData.EvoInfo.MatInfo matInfo in evoCsvData.evo_infos[fusionDataPool.selectEvoFutureIndex].mat_infos) {
            if (matInfo.cardid == 0) {
                continue;
            }
            batchCount++;
        }
        fusionDataPool.useMaterialNum = batchCount;

        // The selections are cleared only after every read of the base id and selectEvoFutureIndex
        // above.
        fusionDataPool.ClearEvoBaseArray();
        fusionDataPool.ClearEvoMaterialArray();

        // The current scene is pushed before changing, so the result scene can come back to it.
        TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange((int)SCENE_ID.SCENE_CARDFUSIONRESULT, 0, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
    }

    /// <summary>
    /// On failure the detailed message is shown in the error window, which must already have
    /// loaded.
    /// </summary>
    public override bool IsFusionable() {
        CardFusionDataPool fusionDataPool = ServiceLocator<CardFusionDataPool>.Instance;
        ErrorType error = FusionChecker.IsEvoFusionable(fusionDataPool.evoBaseUniqueID,
            fusionDataPool.evoMaterialUniqueIDArray, fusionDataPool.evoMaterialSelectCardIDArray, fusionDataPool.selectEvoFutureIndex);

        if (error != ErrorType.None) {
            errorWindow.SetBodyText(GetErrorText(error));
            errorWindow.Open();
        }
        return error == ErrorType.None;
    }

    /// <summary>
    /// Gives the detailed message for the error window. Types not listed here return null.
    /// </summary>
    private string GetErrorText(ErrorType error_type) {

        switch (error_type) {
            // Only this message goes through convTag before display.
            case ErrorType.LessTenType:
                return StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 1));
            case ErrorType.NoMoney:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 0);
            case ErrorType.NoBase:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 1);
            case ErrorType.NoMaterial:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 3);
            case ErrorType.NoLvMax:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 7);
            case ErrorType.MaterialNotCondition:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 8);
            case ErrorType.MaterialLock:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 4);
            case ErrorType.UseMaterial:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 5);
            case ErrorType.SameEvolutionCard:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 6);
        }

        return null;
    }

    /// <summary>
    /// Gives a short message for the status label. Every type not listed, None included, shares one
    /// default entry.
    /// </summary>
    private string GetSimpleErrorText(ErrorType error_type) {

        switch (error_type) {
            case ErrorType.NoMoney:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 101);
            case ErrorType.NoMaterial:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 102);
            case ErrorType.NoLvMax:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 103);
            case ErrorType.MaterialNotCondition:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 105);
            case ErrorType.MaterialLock:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 104);
            default:
                return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 100);
        }
    }

    /// <summary>
    /// Does the same cleanup as Release, so the window is destroyed even if Release never ran. The
    /// null check makes a second pass do nothing.
    /// </summary>
    protected void OnDestroy() {
        if (errorWindow != null) {
            GameObject.Destroy(errorWindow.gameObject);
            errorWindow = null;
        }
    }
}
