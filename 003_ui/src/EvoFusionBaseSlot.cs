/*
 * 進化合成画面用　ベースカードスロット用のスクリプト
 */
using UnityEngine;
using ui.common;

public class EvoFusionBaseSlot : INSMonoBehaviour
{

    [SerializeField]
    private EvoFusion fusionInstance;

    //ボタン長押し用
    private bool isPressed;
    private bool isOpenInventory;

    //ボタン長押し用
    void Update()
    {
        // While the icon is held, InputMgr's press time is checked every frame. Once it reaches
        // 0.3 seconds, the base card info opens. isOpenInventory turns false when OpenBaseCardInfo
        // returns true, so the click that ends the long press does not also open selection.
        if (this.isPressed)
        {
            if (TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
            {
                this.isOpenInventory = !this.fusionInstance.OpenBaseCardInfo();
                this.isPressed = false;
            }
            else
                this.isOpenInventory = true;
        }
    }

    //アイコンのタッチイベント
    void OnClickIcon(GameObject button)
    {
        // Only a short tap gets here with the flag still true. A long press that opened the info
        // has cleared it.
        if (this.isOpenInventory)
        {
            this.fusionInstance.SendMessage("OnBaseSelectButton", button, SendMessageOptions.DontRequireReceiver);
        }
    }

    //アイコンのプレスイベント
    void OnPressIcon(GameObject button)
    {
        this.isPressed = true;
    }
    void OnReleaseIcon(GameObject button)
    {
        this.isPressed = false;
    }
}
