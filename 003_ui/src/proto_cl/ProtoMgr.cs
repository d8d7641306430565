/*
 * ProtoMgr is the client end of the JSON protocol, a lazily created singleton deriving from
 * proto.ProtoGen. SendCall checks the method id, consumes a one-shot flag for ignoring network
 * errors, clears the last common result and passes the JSON, the method name from
 * PROTO_METHOD_NAME and the receive callback to HttpMgr.send. For each response, onCommon stores
 * the shared result block (res_code and notifications) in m_common_data. Each on* handler then
 * passes its typed payload, usually with that stored block, to the manager, cache or scene object
 * for that screen. Some handlers also copy user, AP or BP state into GameMgr when res_code is
 * SV_ERR.NONE.
 */
using UnityEngine;

/*==========================================================================
  ■通信でのデータ送受信クラス
　==========================================================================*/
 
/*--------------------------------------------------------------------------
　各データ通信送受信クラス
 --------------------------------------------------------------------------*/
 
namespace proto_cl
{
	/*==========================================================================
		■通信でのプロトコルクラス
　	==========================================================================*/
	public sealed class ProtoMgr : proto.ProtoGen
	{
		/// <summary>
		/// Backing field for the singleton; stays null until Instance is read for the first time.
		/// </summary>
		private static ProtoMgr m_instance = null;
		/// <summary>
		/// Creates the instance on first access and returns that same object on every later read.
		/// </summary>
		public static ProtoMgr Instance
		{
			get {
				if(m_instance == null) {
					m_instance = new ProtoMgr();
				}
				return m_instance;
			}
		}
		
		/// <summary>
		/// Common result block of the latest response, replaced by onCommon and set to null by
		/// SendCall before each send. Most handlers below read res_code from it without a null
		/// check, so they rely on onCommon having stored it for the current response.
		/// </summary>
		private proto.CommonReceiveData m_common_data = null;
		public proto.CommonReceiveData common_data {
			get {return m_common_data;}
		}
		
		/// <summary>
		/// One-shot flag with a setter only. Set it just before a send; SendCall reads it once and
		/// resets it, so it affects only the next request.
		/// </summary>
		private bool m_ignore_network_error = false;
		public bool ignore_network_error {
			set {m_ignore_network_error = value;}
		}
		/*------------------------------------------------------------------------
　		  呼び出し処理
		------------------------------------------------------------------------*/
		protected override int SendCall(string jsonstr, proto.PROTO_METHOD_DEF id, proto.ProtoGen.ProtoRecvFunc func)
		{
			// Rejects ids below 0 or at or above 85 before they are used to index
			// PROTO_METHOD_NAME. For example, id 85 is logged with its JSON and the call returns 2
			// without sending anything.
			if((int)id < 0 || 85 <= (int)id) {
				Dbg.LogProto(jsonstr + " proto_method_id=" + id);
				return 2;
			}
			
			// The flag is copied to a local and then cleared before the send, so a request that
			// sets ignore_network_error does not carry it over to later requests, even if the send
			// fails.
			bool tmp_ignore_network_error = m_ignore_network_error;
			m_ignore_network_error = false;
			
			// Clears the previous result so stale data does not remain after a new request. The
			// send then returns 0 when HttpMgr.send reports success and 1 when it does not, which
			// leaves 2 only for the id range check above.
			m_common_data = null;
			
			// 通信送信
			if(TSingleton<HttpMgr>.Instance.send(jsonstr, PROTO_METHOD_NAME[(int)id], func, tmp_ignore_network_error, null))
				return 0;
			else
				return 1;
		}	
		
		//==================================================
		// 共通
		//==================================================
		
		// 共通
		protected override int onCommon(proto.CommonReceiveData data)
		{
			// データ保存
			m_common_data = data;
			
			// Notifications are looked at only when the server reports no error. A non-NONE
			// res_code returns -1, but the block is still stored first, so later handlers can read
			// the error code.
			if(m_common_data.res_code == (int)SV_ERR.NONE) {
				// Only the first entry of a non-empty notification array goes to GameMgr. A null
				// or empty array is skipped, and any extra entries are ignored.
				if(data.notification != null && 0 < data.notification.Length)
				{
					// Uses getInstance without a null check, so GameMgr must already exist
					// whenever a successful response carries notifications.
					GameMgr mgr = TSingleton<GameMgr>.getInstance;
					mgr.setNotificationInfo(data.notification[0]);
				}
				
			} else {
				return -1;
			}
			
			// 0 is returned for every SV_ERR.NONE response, whether or not a notification was
			// present.
			return 0;
		}
		
		// 接続
		protected override int onConnect(proto.ConnectReceiveData data)
		{
			// LoginMgr gets the payload by ref along with the common block and makes all connect
			// decisions; this handler adds no checks of its own.
			LoginMgr mgr = TSingleton<LoginMgr>.Instance;
			mgr.onConnect(ref data, m_common_data);
			
			return 0;
		}
		
		// Ping
		protected override int onPing(proto.PingReceiveData data)
		{
			// Ping responses are checked only for a session-expired code; the ping payload itself
			// is never read. Any other res_code, or a null common block, falls through with no
			// action.
			if(m_common_data != null) {
				switch(m_common_data.res_code) {
				// セッション有効性エラー
				case (int)SV_ERR.PING_SESSION_EXPIRE:
					// Reconnects only when an HttpMgr instance exists, so a ping reply that
					// arrives while HttpMgr is absent is ignored.
					if(TSingleton<HttpMgr>.getInstance != null) {
						TSingleton<HttpMgr>.getInstance.reconnect();
					}
					break;
				}
			}
			
			return 0;
		}
		
		// ホーム
		protected override int onHomeShow(proto.HomeShowReceiveData data)
		{
			// The server time is stored in SVTime before GameMgr builds the home screen, so any
			// time-based values GameMgr works out from this response use the new clock.
			GameMgr mgr = TSingleton<GameMgr>.getInstance;

			// サーバー時刻保存
			TSingleton<SVTime>.Instance.SetTime(data.server_time);
			
			// ホーム画面反映
			mgr.onHomeShow(ref data, m_common_data);
			
			return 0;
		}

		//==================================================
		// ステージ01(ユーザー)
		//==================================================
		
		// ユーザー
		protected override int onUserCreate(proto.UserCreateReceiveData data)
		{
			// The intro scene singleton may be absent if the player has left that scene; in that
			// case the user-create reply is dropped.
			if (TSceneBaseBehaviourSingleton<IntroSlPl>.Instance != null)
			{
				TSceneBaseBehaviourSingleton<IntroSlPl>.Instance.OnUserCreate(data, m_common_data);
			}

			return 0;
		}

		// プロフィール
		protected override int onUserSetName(proto.UserSetNameReceiveData data)
		{
			// Name and comment replies go to the Profile scene only while that scene exists.
			// Otherwise the result is discarded and 0 is still returned.
			if (TSceneBaseBehaviourSingleton<profile.Profile>.Instance != null)
			{
				TSceneBaseBehaviourSingleton<profile.Profile>.Instance.onUserSetName(data, m_common_data);
			}

			return 0;
		}
		
		// コメント
		protected override int onUserSetComment(proto.UserSetCommentReceiveData data)
		{
			if (TSceneBaseBehaviourSingleton<profile.Profile>.Instance != null)
			{
				TSceneBaseBehaviourSingleton<profile.Profile>.Instance.onUserSetComment(data, m_common_data);
			}

			return 0;
		}

		
		//==================================================
		// ステージ02(探索)
		//==================================================
		
		// 探索概要
		protected override int onNaviSelect(proto.NaviSelectReceiveData data)
		{
			// Navigation and push-option replies go straight to GameMgr with the common block;
			// GameMgr decides how to react to an error code.
			GameMgr mgr = TSingleton<GameMgr>.getInstance;
			mgr.onNaviSelect(data, m_common_data);

			return 0;
		}

		// ナビ通知設定表示
		protected override int onShowPushOption(proto.ShowPushOptionReceiveData data)
		{
			GameMgr mgr = TSingleton<GameMgr>.getInstance;
			mgr.onShowPushOption(data, m_common_data);

			return 0;
		}

		// ナビ通知設定更新
		protected override int onUpdPushOption(proto.UpdPushOptionReceiveData data)
		{
			GameMgr mgr = TSingleton<GameMgr>.getInstance;
			mgr.onPushOptionChange(data, m_common_data);

			return 0;
		}
		
		//==================================================
		// ステージ03(基礎データ部)
		//==================================================
		
		// カード
		protected override int onCardShow(proto.CardShowReceiveData data)
		{
			// Card list replies go to CardMgr through ServiceLocator, by ref, so CardMgr may
			// replace the payload reference it is given.
			CardMgr mgr = ServiceLocator<CardMgr>.Instance;
			mgr.onCardShow(ref data, m_common_data);
			
			return 0;
		}
		
		// カード2
		protected override int onCardShow2(proto.CardShow2ReceiveData data)
		{
			CardMgr mgr = ServiceLocator<CardMgr>.Instance;
			mgr.onCardShow2(ref data, m_common_data);
			
			return 0;
		}
		
		// カード強化(経験値)
		protected override int onCardFusion(proto.CardFusionReceiveData data)
		{
			// Both fusion results go to static receivers on CardFusionSender; experience fusion
			// and evolution have separate entry points.
			CardFusionSender.OnExpFusionReceive(data, m_common_data);
			
			return 0;
		}
		
		// カード強化(進化)
		protected override int onCardEvolution(proto.CardEvolutionReceiveData data)
		{
			CardFusionSender.OnEvoFusionReceive(data, m_common_data);
			
			return 0;
		}
		
		// カード売却
		protected override int onCardSell(proto.CardSellReceiveData data)
		{
			CardSellSender.OnCardSellReceive(data, m_common_data);
			
			return 0;
		}
		
		// カードロック中
		protected override int onCardLock(proto.CardLockReceiveData data)
		{
			// Lock and unlock replies go to CardInfoMgr, not CardMgr.
			CardInfoMgr mgr = ServiceLocator<CardInfoMgr>.Instance;
			mgr.onCardLock(ref data, m_common_data);
			
			return 0;
		}

		// カードロック解除中
		protected override int onCardUnlock(proto.CardUnlockReceiveData data)
		{
			CardInfoMgr mgr = ServiceLocator<CardInfoMgr>.Instance;
			mgr.onCardUnlock(ref data, m_common_data);
			
			return 0;
		}

		// カード編成
		protected override int onCardDeckSet(proto.CardDeckSetReceiveData data)
		{
			CardMgr mgr = ServiceLocator<CardMgr>.Instance;
			mgr.onCardDeckSet(ref data, m_common_data);

			return 0;
		}
		
		//==================================================
		// ステージ05(探索マップ)
		//==================================================
		// 探索開始
		protected override int onExploreStart(proto.ExploreStartReceiveData data)
		{
			// Explore start is passed on as is. Explore end below also updates the player state.
			ExploreMgr mgr = ServiceLocator<ExploreMgr>.Instance;
			mgr.onExploreStart(ref data, m_common_data);

			return 0;
		}
		
		// 探索終了
		protected override int onExploreEnd(proto.ExploreEndReceiveData data)
		{
			ExploreMgr mgr = ServiceLocator<ExploreMgr>.Instance;
			// data is passed by ref, so ExploreMgr may reassign it. The data != null check that
			// follows therefore tests whatever reference is left after the call. User info is
			// written only after the manager has handled the reply, and only when res_code is
			// NONE.
			mgr.onExploreEnd(ref data, m_common_data);
			
			// データがあったら保存
			if(m_common_data.res_code == (int)SV_ERR.NONE && data != null) {
				// ユーザー状態
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ09(ガチャ)
		//==================================================
		
		// ガチャプレイ中
		protected override int onGachaPlay(proto.GachaPlayReceiveData data)
		{
			
			// GachaMgr handles the play result first. The user state in the reply is then copied
			// into GameMgr, but only on success and when the payload is present.
			GachaMgr mgr = ServiceLocator<GachaMgr>.Instance;
			mgr.onGachaPlay(data,m_common_data);

			if(m_common_data.res_code == (int)SV_ERR.NONE && data != null) {
				// ユーザー状態
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			
			return 0;
		}
		// ガチャ情報取得中
		protected override int onGachaShow(proto.GachaShowReceiveData data)
		{
			// Gacha show is passed by ref, but box reset is passed by value; only the first lets
			// GachaMgr swap the payload.
			GachaMgr mgr = ServiceLocator<GachaMgr>.Instance;
			mgr.onGachaShow(ref data,m_common_data);
			
			return 0;
		}
		
		// ガチャ(BOXリセット)
		protected override int onGachaBoxReset(proto.GachaBoxResetReceiveData data)
		{
			GachaMgr mgr = ServiceLocator<GachaMgr>.Instance;
			mgr.OnResetBoxGacha(data, m_common_data);
			
			return 0;
		}
		
		//==================================================
		// ストーリーメイン
		//==================================================
		// 探索概要
		protected override int onStoryMainShow(proto.StoryMainShowReceiveData data)
		{
			// All story main and sub replies go to StoryMgr. Only the two End handlers also update
			// the player state in GameMgr.
			TSingleton<StoryMgr>.getInstance.onStoryMainShow(ref data, m_common_data);

			return 0;
		}

		// 探索開始
		protected override int onStoryMainStart(proto.StoryMainStartReceiveData data)
		{
			TSingleton<StoryMgr>.getInstance.onStoryMainStart(ref data, m_common_data);

			return 0;
		}
		
		// 探索終了
		protected override int onStoryMainEnd(proto.StoryMainEndReceiveData data)
		{
			// Same order as explore end: StoryMgr may reassign data by ref, then user info is
			// saved only if res_code is NONE and data is still non-null.
			TSingleton<StoryMgr>.getInstance.onStoryMainEnd(ref data, m_common_data);
			
			// データがあったら保存
			if(m_common_data.res_code == (int)SV_ERR.NONE && data != null) {
				// ユーザー状態
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			
			return 0;
		}

		//==================================================
		// ストーリーサブ
		//==================================================
		// 探索概要
		protected override int onStorySubShow(proto.StorySubShowReceiveData data)
		{
			TSingleton<StoryMgr>.getInstance.onStorySubShow(ref data, m_common_data);

			return 0;
		}

		// 探索開始
		protected override int onStorySubStart(proto.StorySubStartReceiveData data)
		{
			TSingleton<StoryMgr>.getInstance.onStorySubStart(ref data, m_common_data);

			return 0;
		}
		
		// 探索終了
		protected override int onStorySubEnd(proto.StorySubEndReceiveData data)
		{
			TSingleton<StoryMgr>.getInstance.onStorySubEnd(ref data, m_common_data);
			
			// データがあったら保存
			if(m_common_data.res_code == (int)SV_ERR.NONE && data != null) {
				// ユーザー状態
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ06(ユーザープロフィール)
		//==================================================
		
		
		protected override int onUserProfileShow(proto.UserProfileShowReceiveData data)
		{
			// Another player's profile reply is shown only while the Profile scene exists.
			if (TSceneBaseBehaviourSingleton<profile.Profile>.Instance != null) {
				TSceneBaseBehaviourSingleton<profile.Profile>.Instance.onUserProfileShow(data, m_common_data);
			}

			return 0;
		}

		//==================================================
		// 道具
		//==================================================
		protected override int onItemShow(proto.ItemShowReceiveData data)
		{
			// Item list replies fill ItemCache, which gets both the payload and the common block.
			ServiceLocator<ItemCache>.Instance.OnGetItemData(data, m_common_data);
			
			return 0;
		}
		
		protected override int onItemUse(proto.ItemUseReceiveData data)
		{
			// AP and BP from a successful item use are written into GameMgr before ItemCache is
			// told about the use. ItemCache can then read the refreshed values, and it still
			// receives failed results so it can handle the error.
			if(m_common_data.res_code == (int)SV_ERR.NONE && data != null)
			{
				// AP/BP
				TSingleton<GameMgr>.getInstance.setUserInfoAp(data.ap, data.ap_max, data.ap_next_sec);
				// BP is updated with its own setter, from the bp fields of the same reply, right
				// after AP.
				TSingleton<GameMgr>.getInstance.setUserInfoBp(data.bp, data.bp_max, data.bp_next_sec);
			}
			// Called whether or not the use succeeded; ItemCache gets the common block to tell the
			// two apart.
			ServiceLocator<ItemCache>.Instance.OnUseItem(data, m_common_data);
			
			return 0;
		}

		protected override int onCoinUse(proto.CoinUseReceiveData data)
		{
			// The common block is read into a local once, and that same reference is used for the
			// success check and for CoinCache.
			proto.CommonReceiveData comm = m_common_data;

			if (comm.res_code == (int)SV_ERR.NONE && data != null)
			{
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			// CoinCache is informed after the user state has been saved, and on failure as well.
			TSingleton<CoinCache>.Instance.OnUseCoin(data, comm);

			return 0;
		}

		
		//==================================================
		// ステージ08(対戦)
		//==================================================
		// ソロ 概要
		protected override int onTeamBattleSoloShow(proto.TeamBattleSoloShowReceiveData data)
		{
			// Battle overview and start replies are forwarded only when TeamBtMgr exists;
			// otherwise they are dropped and 0 is returned.
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleSoloShow(ref data, m_common_data);
			}
			
			return 0;
		}
		
		// ソロ開始
		protected override int onTeamBattleSoloStart(proto.TeamBattleSoloStartReceiveData data)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleSoloStart(ref data, m_common_data);
			}

			return 0;
		}
		
		// ソロ再戦開始
		protected override int onTeamBattleSoloContinue(proto.TeamBattleSoloContinueReceiveData data)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleSoloContinue(ref data, m_common_data);
			}

			return 0;
		}
		
		// ソロ終了	
		protected override int onTeamBattleSoloEnd(proto.TeamBattleSoloEndReceiveData data)
		{
			// Solo battle end goes to ResultMgr, not TeamBtMgr, with no null check on the
			// instance.
			TSingleton<ResultMgr>.getInstance.onTeamBattleSoloEnd(ref data, m_common_data);
			
			return 0;
		}

		//==================================================
		// マルチ
		//==================================================
		// マルチ 概要
		protected override int onTeamBattleMultiShow(proto.TeamBattleMultiShowReceiveData data)
		{
			// Multiplayer overview and room create, search and enter replies all follow the same
			// null-checked forwarding to TeamBtMgr.
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleMultiShow(ref data, m_common_data);
			}
			
			return 0;
		}

		// ルーム作成
		protected override int onTeamBattleMultiRoomCreate(proto.TeamBattleMultiRoomCreateReceiveData data)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleMultiRoomCreate(ref data, m_common_data);
			}
			
			return 0;
		}
		
		// ルーム検索
		protected override int onTeamBattleMultiRoomSearch(proto.TeamBattleMultiRoomSearchReceiveData data)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleMultiRoomSearch(ref data, m_common_data);
			}
			
			return 0;
		}
		
		// ルーム入室
		protected override int onTeamBattleMultiRoomEnter(proto.TeamBattleMultiRoomEnterReceiveData data)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onTeamBattleMultiRoomEnter(ref data, m_common_data);
			}
			
			return 0;
		}
		
		//==================================================
		// バトル外
		//==================================================
		
		// バトル結果表示
		protected override int onTeamBattleResult(proto.TeamBattleResultReceiveData data)
		{	
			// Results shown outside a battle also go to ResultMgr.
			TSingleton<ResultMgr>.getInstance.onTeamBattleResult(ref data, m_common_data);
			
			return 0;
		}

		//==================================================
		// ステージ10(フレンド)
		//==================================================
		// フレンド
		protected override int onFriendShow(proto.FriendShowReceiveData data)
		{
			// Each friend action (show, request, agree, remove, reject, search) has its own
			// FriendMgr method, called only when the locator returns an instance.
			FriendMgr mgr = ServiceLocator<FriendMgr>.getInstance;
			if(mgr != null) {
				mgr.onFriendShow(data, m_common_data);
			}
			
			return 0;
		}
		
		// 申請
		protected override int onFriendRequest(proto.FriendRequestReceiveData data)
		{
			FriendMgr mgr = ServiceLocator<FriendMgr>.getInstance;
			if(mgr != null) {
				mgr.onFriendRequest(data, m_common_data);
			}
			
			return 0;
		}
		
		// 承諾
		protected override int onFriendAgree(proto.FriendAgreeReceiveData data)
		{
			FriendMgr mgr = ServiceLocator<FriendMgr>.getInstance;
			if(mgr != null) {
				mgr.onFriendAgree(data, m_common_data);
			}
			
			return 0;
		}
		
		// 解除
		protected override int onFriendRemove(proto.FriendRemoveReceiveData data)
		{
			FriendMgr mgr = ServiceLocator<FriendMgr>.getInstance;
			if(mgr != null) {
				mgr.onFriendRemove(data, m_common_data);
			}
			
			return 0;
		}
		
		// 拒否
		protected override int onFriendReject(proto.FriendRejectReceiveData data)
		{
			FriendMgr mgr = ServiceLocator<FriendMgr>.getInstance;
			if(mgr != null) {
				mgr.onFriendReject(data, m_common_data);
			}
			
			return 0;
		}
		
		// サポート検索
		protected override int onFriendSearch(proto.FriendSearchReceiveData data)
		{
			FriendMgr mgr = ServiceLocator<FriendMgr>.getInstance;
			if(mgr != null) {
				mgr.onFriendSearch(data, m_common_data);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ11(プレゼントボックス)
		protected override int onPresentBoxShow(proto.PresentBoxShowReceiveData data)
		{
			// The present box list goes to PresentMgr when one is registered.
			PresentMgr mgr = ServiceLocator<PresentMgr>.getInstance;
			if(mgr != null) {
				mgr.onPresentBoxShowSend(data, m_common_data);
			}
			return 0;
		}
		
		//==================================================
		// ステージ12(アイテム受領)
		//==================================================
		
		// プレゼント
		protected override int onPresentBoxRecv(proto.PresentBoxRecvReceiveData data)
		{
			PresentMgr mgr = ServiceLocator<PresentMgr>.getInstance;
			if(mgr != null)
			{
				mgr.onPresentBoxRecvSend(data, m_common_data);
			}

			// A received present updates the user state after PresentMgr runs, and only on success
			// with a payload. This update happens even if no PresentMgr is registered.
			if (m_common_data.res_code == (int)SV_ERR.NONE && data != null)
			{
				// ユーザー情報保存
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}

			return 0;
		}
		
		// プレゼント一括
		protected override int onPresentBoxMultiRecv(proto.PresentBoxMultiRecvReceiveData data)
		{
			PresentMgr mgr = ServiceLocator<PresentMgr>.getInstance;
			if(mgr != null) {
				mgr.onPresentBoxRecvMultiSend(data, m_common_data);
			}
			
			// Receiving several presents at once saves the user state under the same condition as
			// receiving one.
			if (m_common_data.res_code == (int)SV_ERR.NONE && data != null) {
				// ユーザー情報保存
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ13(アイテム購入)
		//==================================================
		// Appstore 概要
		protected override int onAppStorePurchaseProductShow(proto.AppStorePurchaseProductShowReceiveData data)
		{
			// Store purchase replies for each platform go to StoreMgr only when the locator has
			// one; each platform has separate show and complete methods.
			StoreMgr mgr = ServiceLocator<StoreMgr>.getInstance;
			if(mgr != null) {
				mgr.onAppStorePurchaseProductShow(data, m_common_data);
			}
			
			return 0;
		}
		// Appstore 完了
		protected override int onAppStorePurchaseProductComplete(proto.AppStorePurchaseProductCompleteReceiveData data)
		{
			StoreMgr mgr = ServiceLocator<StoreMgr>.getInstance;
			if(mgr != null) {
				mgr.onAppStorePurchaseProductComplete(data, m_common_data);
			}
			
			return 0;
		}
		
		// GooglePlay 概要
		protected override int onGooglePlayPurchaseProductShow(proto.GooglePlayPurchaseProductShowReceiveData data)
		{
			StoreMgr mgr = ServiceLocator<StoreMgr>.getInstance;
			if(mgr != null) {
				mgr.onGooglePlayPurchaseProductShow(data, m_common_data);
			}
			
			return 0;
		}
		// GooglePlay 完了
		protected override int onGooglePlayPurchaseProductComplete(proto.GooglePlayPurchaseProductCompleteReceiveData data)
		{
			StoreMgr mgr = ServiceLocator<StoreMgr>.getInstance;
			if(mgr != null) {
				mgr.onGooglePlayPurchaseProductComplete(data, m_common_data);
			}
			
			return 0;
		}
		
		// GooglePlay リストア
		protected override int onGooglePlayPurchaseProductRestore(proto.GooglePlayPurchaseProductRestoreReceiveData data)
		{
			// Returns 0 without acting on the restore response.
			return 0;
		}
		
		//==================================================
		// ステージ14(アイテム購買）
		//==================================================
		// アイテムショップ 概要
		protected override int onItemShopShow(proto.ItemShopShowReceiveData data)
		{
			ShopMgr mgr = ServiceLocator<ShopMgr>.getInstance;
			if(mgr != null) {
				mgr.onItemShopShow(data, m_common_data);
			}
			
			return 0;
		}
		// アイテムショップ 完了
		protected override int onItemShopBuy(proto.ItemShopBuyReceiveData data)
		{
			ShopMgr mgr = ServiceLocator<ShopMgr>.getInstance;
			if(mgr != null) {
				mgr.onItemShopBuy(data, m_common_data);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ15(カード図鑑）
		//==================================================
		protected override int onCardCollectionShow(proto.CardCollectionShowReceiveData data)
		{
			CardClMgr mgr = ServiceLocator<CardClMgr>.getInstance;
			if(mgr != null) {
				mgr.onCardCollectionShow(data, m_common_data);
			}
			
			return 0;
		}

		//==================================================
		// ステージ16(交換)
		//==================================================
		// 交換
		protected override int onItemExchange(proto.ItemExchangeReceiveData data)
		{
			// An exchange reply is not forwarded to any manager; it only copies the returned user
			// state into GameMgr when res_code is NONE.
			if(m_common_data.res_code == (int)SV_ERR.NONE && data != null) {
				// ユーザー状態
				TSingleton<GameMgr>.getInstance.setUserInfo(ref data.user);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ17(購入種別設定）
		//==================================================
		// 誕生日設定
		protected override int onPurchaseLimitSetBirthDate(proto.PurchaseLimitSetBirthDateReceiveData data)
		{
			// On error, the default error dialog opens with a close callback and the payload is
			// ignored. m_common_data is passed by ref, so the dialog manager may replace the
			// stored field.
			if(m_common_data.res_code != (int)SV_ERR.NONE) {
				// エラーダイアログを表示する
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(
					ref m_common_data, DialogMgr.ERROR_DIALOG_CB.CLOSE
				);
			}
			else if(data != null) {
				// 年齢制限フラグ
				StoreMgr mgr = ServiceLocator<StoreMgr>.getInstance;
				// On success, only the purchase flag from the reply is handed to StoreMgr, and
				// only if StoreMgr is registered.
				if(mgr != null) {
					mgr.SetMonthryPurchase(data.monthry_purchase);
				}
			}
			return 0;
		}

		// 課金状況取得
		protected override int onPurchaseCheck(proto.PurchaseCheckReceiveData data)
		{
			// Returns 0 without acting on the purchase status response.
			return 0;
		}
		
		//==================================================
		// シリアル
		//==================================================
		// シリアルコード入力
		protected override int onSerialCodeEnter(proto.SerialCodeEnterReceiveData data)
		{
			// Serial code and invite code replies go to WebMgr by ref when an instance exists.
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.onSerialCodeEnter(ref data, m_common_data);
			}
			
			return 0;
		}

		// 紹介者コード入力
		protected override int onInviteCodeEnter(proto.InviteCodeEnterReceiveData data)
		{
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.onInviteCodeEnter(ref data, m_common_data);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ18(限定アイテムショップ)
		//==================================================
		protected override int onEventShopShow(proto.EventShopShowReceiveData data)
		{
			// Limited shop show and buy, and the app review reply below, are routed through WebMgr
			// in the same null-checked way.
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.onEventShopShow(ref data, m_common_data);
			}
			
			return 0;
		}

		protected override int onEventShopBuy(proto.EventShopBuyReceiveData data)
		{
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.onEventShopBuy(ref data, m_common_data);
			}

			return 0;
		}
		
		//==================================================
		// ステージ19(ストアレビュー)
		//==================================================
		protected override int onAppReview(proto.AppReviewReceiveData data)
		{
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.onAppReview(ref data, m_common_data);
			}
			
			return 0;
		}
		
		//==================================================
		// ステージ20(自己強化バフ）
		//==================================================
		
		// バフ実行
		protected override int onUserBuffExec(proto.UserBuffExecReceiveData data)
		{
			// Buff execution results are delivered to TeamBtMgr, not a separate buff manager.
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.getInstance;
			if(mgr != null) {
				mgr.onUserBuffExec(data, m_common_data);
			}

			return 0;
		}
		
		//==================================================
		// ステージ21(ミッション)
		//==================================================
		
		protected override int onMissionShow(proto.MissionShowReceiveData data)
		{
			// Mission replies are the only ones here forwarded without the common block, so
			// MissionMgr gets the payload alone.
			if (TSingleton<MissionMgr>.getInstance != null)
			{
				TSingleton<MissionMgr>.getInstance.OnMissionListReceive(data);
			}
			
			return 0;
		}
		
		protected override int onMissionReward(proto.MissionRewardReceiveData data)
		{
			if (TSingleton<MissionMgr>.getInstance != null)
			{
				TSingleton<MissionMgr>.getInstance.OnMissionRewardReceive(data);
			}
			
			return 0;
		}
		
		//==================================================
		// チュートリアル
		//==================================================
		protected override int onTutorialProgress(proto.TutorialProgressReceiveData data)
		{

			// Returns 0 without acting on the tutorial progress response.
			return 0;
		}
		
		//==================================================
		// ステージ22(PvP)
		//==================================================
		
		protected override int onPvpShow(proto.PvpShowReceiveData data)
		{
			// PvP show and start replies go to PvPMgr only when it exists.
			if (TSingleton<PvPMgr>.getInstance != null)
			{
				TSingleton<PvPMgr>.getInstance.onPvpShow(data, m_common_data);
			}
			
			return 0;
		}

		protected override int onPvpStart(proto.PvpStartReceiveData data)
		{
			if (TSingleton<PvPMgr>.getInstance != null)
			{
				TSingleton<PvPMgr>.getInstance.onPvpStart(data, m_common_data);
			}

			return 0;
		}
		
		// PvPバトル開始(dev_only)
		protected override int onDebugPvpStart(proto.DebugPvpStartReceiveData data)
		{
			// The dev-only PvP start reply uses its own PvPMgr entry point, but is guarded the
			// same way as the normal start.
			if (TSingleton<PvPMgr>.getInstance != null)
			{
				TSingleton<PvPMgr>.getInstance.onDebugPvpStart(data, m_common_data);
			}
			
			return 0;
		}

		protected override int onPvpEnd(proto.PvpEndReceiveData data)
		{
			// PvP end goes to ResultMgr by ref, guarded by an instance check, unlike the solo end
			// handler above.
			if (TSingleton<ResultMgr>.getInstance != null)
			{
				TSingleton<ResultMgr>.getInstance.onPvpEnd(ref data, m_common_data);
			}

			return 0;
		}

		//==================================================
		// ステージ24(衣装変更)
		//==================================================
		protected override int onCostumeShow(proto.CostumeShowReceiveData data)
		{
			// Costume lists go straight to the shared model change window when it is open;
			// otherwise the reply is dropped.
			if(ui.cmn.CmnModelChangeWindow.getInstance != null)
			{
				ui.cmn.CmnModelChangeWindow.getInstance.onCostumeShow(data, m_common_data);
			}
			return 0;
		}

		protected override int onCostumeSet(proto.CostumeSetReceiveData data)
		{
			// A costume change is applied through CardMgr by ref, after checking that the locator
			// has an instance.
			if(ServiceLocator<CardMgr>.getInstance != null)
			{
				ServiceLocator<CardMgr>.getInstance.onCostumeSet(ref data, m_common_data);
			}
			return 0;
		}
	}
}
