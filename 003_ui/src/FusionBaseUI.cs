/*
 * Defines the shared lifecycle of a fusion screen part: setup and release, Open and Close setting
 * IsOpen around the in and out animations, UI refresh, caution text, sending, the fusability check
 * and menu control. Every hook is a no-op or neutral default except Open, Close and the menu-title
 * methods, which reach the Menu scene singleton.
 */
using System;
using System.Collections.Generic;
using menu;
using fusion;
using ui.common;

//==================================================
/**
  @brief 基本となるUI制御
*/
//==================================================
[System.Serializable]
internal class FusionBaseUI
{
    /// <summary>
    /// Only this class and its subclasses set it; the base Open sets it before the animation
    /// starts, which subclasses may postpone.
    /// </summary>
    public bool IsOpen { get; protected set; }

    /// <summary>
    /// Parts with nothing to set up report success by default.
    /// </summary>
    public virtual bool Initialize() { return true; }
    public virtual void Release() { }

    //--------------------------------------------------
    // アニメーション管理
    //--------------------------------------------------
    public virtual void Open()
    {
        IsOpen = true;

        PlayInAnimation();
    }
    public virtual void Close()
    {
        IsOpen = false;

        PlayOutAnimation();
    }

    //--------------------------------------------------
    // UI更新
    //--------------------------------------------------
    public virtual void UpdateUI() { }
    //--------------------------------------------------
    // カード表示切り替え
    //--------------------------------------------------
    public virtual void ChangeViewMode(CardIcon20_00.ViewMode view_mode) { }
	// 注意メッセージ作成
	public virtual string CreateCautionText(List<WarningType> warning_list) { return string.Empty; }
    
    //--------------------------------------------------
    // 融合情報送信
    //--------------------------------------------------
    public virtual void SendFusionInfo() { }

    //--------------------------------------------------
    // 融合可能判定
    //--------------------------------------------------
    public virtual bool IsFusionable() { return false; }

    //--------------------------------------------------
    // メニュー制御
    //--------------------------------------------------
    public virtual void OpenFusionMenu() { }
    public virtual void CloseFusionMenu() { }

    /// <summary>
    /// Opens the title bar of the Menu scene singleton; CloseMenuTitle closes it the same way.
    /// </summary>
    public virtual void OpenMenuTitle()
    {
        TSceneBaseBehaviourSingleton<Menu>.Instance.title.Open();
    }
    public virtual void CloseMenuTitle()
    {
        TSceneBaseBehaviourSingleton<Menu>.Instance.title.Close();
    }

    protected virtual void PlayInAnimation() { }
    protected virtual void PlayOutAnimation() { }
}
