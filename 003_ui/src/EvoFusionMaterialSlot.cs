/*
 * Handles the long press on one material slot of the evolution screen. A hold of 0.3 seconds or
 * more opens info for that slot's card through OpenMaterialCardInfo. A short tap sends
 * OnMaterialSelectButton with the slot's index.
 */
using UnityEngine;
using ui.common;

public class EvoFusionMaterialSlot : INSMonoBehaviour
{

    [SerializeField]
    private EvoFusion fusionInstance;

    //ボタン長押し用
    private bool isPressed;
    private bool isOpenInventory;

    /// <summary>
    /// Tells EvoFusion which material slot this is. It is passed to both the info call and the
    /// select message.
    /// </summary>
    [SerializeField]
    private int materialIndex;

    //ボタン長押し用
    void Update()
    {
        if (this.isPressed)
        {
            if (TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
            {
                // If OpenMaterialCardInfo returns false, the flag stays true, so the release click
                // still opens selection.
                this.isOpenInventory = !this.fusionInstance.OpenMaterialCardInfo(this.materialIndex);
                this.isPressed = false;
            }
            else
                this.isOpenInventory = true;
        }
    }

    //アイコンのタッチイベント
    void OnClickIcon(GameObject button)
    {
        if (this.isOpenInventory)
        {
            // With DontRequireReceiver, the message is dropped without an error if EvoFusion has
            // no such method.
            this.fusionInstance.SendMessage("OnMaterialSelectButton", this.materialIndex, SendMessageOptions.DontRequireReceiver);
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
