/*
 * Spends coins on AP or BP full heals and on raising the card or friend limits, and shows the
 * outcome. CoinUseSend checks the extend limit and the coin balance locally, then sends the
 * request. OnUseCoin handles the reply. On an error it shows a dialog. On success it fills a
 * result window, then raises OnUseCoinFunc. The window is created asynchronously the first time
 * and reused after that. Through a scene-transition callback, registered only once, it is
 * destroyed when the scene changes.
 */
using System;
using UnityEngine;
using proto;
using proto_cl;

/// <summary>
/// コインキャッシュクラス
/// </summary>
public class CoinCache : TSingleton<CoinCache>
{
  /// <summary>
  /// Raised only for a reply with res_code 0, after the result window has been requested; error
  /// replies return earlier and do not raise it.
  /// </summary>
  public event System.Action<CoinUseReceiveData,CommonReceiveData> OnUseCoinFunc;

  /// <summary>
  /// 画面遷移でウインドウを閉じるときのコールバックを設定しているか
  /// </summary>
  private bool m_scene_chg = false;
  /// <summary>
  /// 表示する結果ウインドウ
  /// </summary>
  private ui.cmn.CmnWindow06 m_res_window;

  /// <summary>
  /// 受信したデータ(どっかにいれとけば表示されるやつ)
  /// </summary>
  private CoinUseReceiveData m_receive_data = null;

  /// <summary>
  /// コインを使用する
  /// </summary>
  /// <param name="use_type">使用用途</param>
  public bool CoinUseSend(COIN_USE_TYPE use_type)
  {
    UserInfo user = TSingleton<GameMgr>.getInstance.user_info;

    // まだ拡張できるかどうか
    bool can_extend = true;
    // Only the two extend types are checked against their limits; the heal types leave can_extend
    // true.
    switch (use_type)
    {
      case COIN_USE_TYPE.CARD_MAX_EXTEND:
        can_extend = (user.card_max_extend < user.card_extend_limit);
        break;
      case COIN_USE_TYPE.FRIEND_MAX_EXTEND:
        can_extend = (user.friend_max_extend < user.friend_extend_limit);
        break;

      default:
        break;
    }
    // 拡張不可能
    if (!can_extend)
    {
      string message = StrTable.getString(StrTable.MAIN_ID.SHOP, 400, 0);
      TSingleton< DialogMgr >.getInstance.openErrorDialogDefault( message, DialogMgr.ERROR_DIALOG_CB.CLOSE );
      return false;
    }

    int need_coin = 0;
    // An unknown type returns false here, before any coin check or send.
    switch (use_type)
    {
      case COIN_USE_TYPE.AP_HEAL_FULL:
        need_coin = Const.COIN_USE_AP_COIN_NUM;
        break;

      case COIN_USE_TYPE.BP_HEAL_FULL:
        need_coin = Const.COIN_USE_BP_COIN_NUM;
        break;

      case COIN_USE_TYPE.CARD_MAX_EXTEND:
        need_coin = Const.COIN_USE_CARD_MAX_EXTEND_COIN_NUM;
        break;

      case COIN_USE_TYPE.FRIEND_MAX_EXTEND:
        need_coin = Const.COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM;
        break;

      default:
        Debug.Log("設定されていないCoinUseSendを送信しようとした");
        return false;
    }

    // コインが足りない
    if (TSingleton<GameMgr>.getInstance.coin < need_coin)
    {
      // msgの番号のはて
      int msg_no = -1;
      // Card and friend extension share message 10; an unknown type keeps -1 and gets no dialog.
      switch (use_type)
      {
        case COIN_USE_TYPE.AP_HEAL_FULL:
          msg_no = 12;
          break;

        case COIN_USE_TYPE.BP_HEAL_FULL:
          msg_no = 11;
          break;

        case COIN_USE_TYPE.CARD_MAX_EXTEND:
          msg_no = 10;
          break;

        case COIN_USE_TYPE.FRIEND_MAX_EXTEND:
          msg_no = 10;
          break;

        default:
          break;

      }

      // エラーテロップ
      if (msg_no != -1)
      {
        string message = StrTable.getString(StrTable.MAIN_ID.SHOP, 400, msg_no);
        TSingleton< DialogMgr >.getInstance.openErrorDialogDefault( message, DialogMgr.ERROR_DIALOG_CB.CLOSE );
      }

      return false;
    }

    // コイン使用送信
    CoinUseSendData send_data = new CoinUseSendData();
    // The enum goes out as an int, and OnOpenResultWindow matches the reply's type against the
    // same values.
    send_data.type = (int)use_type;

    ProtoMgr.Instance.CoinUseSend(send_data);

    // True only means the request was sent; the result arrives later through OnUseCoin.
    return true;
  }

  public void CardMaxExtendSend()
  {
  }

  /// <summary>
  /// コイン使用の受信コールバック
  /// </summary>
  /// <param name="receive_data">コイン使用受信データ</param>
  /// <param name="cmndata">共通受信データ</param>
  public void OnUseCoin(CoinUseReceiveData receive_data,CommonReceiveData cmndata)
  {
    // コイン使用失敗
    if (cmndata.res_code != 0)
    {
      // On failure it returns at once, so OnUseCoinFunc subscribers are not told about failed
      // replies.
      TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
      return;
    }
    else
    {
      this.OpenResultWindow(receive_data);
    }

    if (OnUseCoinFunc != null)
    {
      OnUseCoinFunc(receive_data, cmndata);
    }
  }

  /// <summary>
  /// もげしょの画面で結果を表示する
  /// </summary>
  private void OpenResultWindow(CoinUseReceiveData receive_data)
  {
    // 必要なデータを詰め込む
    this.m_receive_data = receive_data;

    // ウインドウを生成してなければ生成する
    if (m_res_window == null)
    {
      // m_receive_data was stored just before, because the window is built asynchronously and
      // OnCreateResultWindow reads it later.
      UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, OnCreateResultWindow);
    }
    else
    {
      // The window already exists, so it is refilled and reopened right away.
      this.OnOpenResultWindow();
    }
  }

  /// <summary>
  /// 結果のウインドウ生成
  /// </summary>
  private void OnCreateResultWindow(GameObject obj)
  {
    // If the object or its component is missing, m_res_window stays null, so the next result tries
    // to create the window again.
    if (obj == null) return;
    m_res_window = obj.GetComponent<ui.cmn.CmnWindow06>();
    if (m_res_window == null) return;

    // The close handler is attached once for each created window instance.
    m_res_window.onCenterButtonFunc += delegate ()
    {
      m_res_window.Close();
    };

    m_res_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));

    // The window starts hidden; Open is called only for result types that have text.
    m_res_window.gameObject.SetActive(false);

    // m_scene_chg keeps the scene callback from being added more than once, even if the window is
    // created again.
    if (!m_scene_chg)
    {
      scene.SimpleSceneMgr.Instance.rendition_start_callback += OnChangeScene;
      m_scene_chg = true;
    }

    // 開く
    this.OnOpenResultWindow();
  }

  private void OnOpenResultWindow()
  {
    int title_no = -1;
    string message = string.Empty;
    // Only the two extend types have result text; for the heal types, title_no stays -1 and
    // nothing opens.
    switch (m_receive_data.type)
    {
      case (int)COIN_USE_TYPE.CARD_MAX_EXTEND:
        title_no = 60;
        message = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 63, 0), m_receive_data.user.card_max);
        break;

      case (int)COIN_USE_TYPE.FRIEND_MAX_EXTEND:
        title_no = 61;
        message = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 63, 1), m_receive_data.user.friend_max);
        break;
    }

    if (title_no != -1)
    {
      m_res_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.SHOP, title_no, 0));
      m_res_window.SetBodyText(StrTable.convTag(message));

      m_res_window.Open();
    }
  }

  /// <summary>
  /// 画面遷移
  /// </summary>
  private void OnChangeScene()
  {
    // 画面遷移したら消える
    if (m_res_window != null)
    {
      // Setting the field to null makes the next result build a new window.
      GameObject.Destroy(m_res_window.gameObject);
      m_res_window = null;
    }
  }
}
