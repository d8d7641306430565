/*
 * Directs the presentation of a card battle. Notifications from the battle logic (start, turn and
 * party phases, card input, action, result commands, continue, end) become scripted sequences
 * ("scriptors") and updates to the UI panels, and m_step records how far the battle has
 * progressed. Each scripted step follows the same pattern: load a script by file name against
 * every head path, pass values into it by name, register signal handlers, then start it with a
 * completion callback. Scripts being played are kept in m_direct_list, and isDirect reports
 * whether that list has any entries. Result-command groups are queued here for derived classes to
 * consume through popActionDirect; the base plays parent commands with execResultCmdChild and
 * their follow-up commands with execResultCmdGrandson. initialize must run first, since it creates
 * the mode-specific extension object that also receives most notifications.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;

/// <summary>
/// Shared base for battle directions. Virtual methods with empty or default bodies (camera,
/// isAction, popActionDirect, cbActionDirectEnd) give derived classes the points where they plug
/// in. The non-virtual helpers hold the command dispatch and the building of message text.
/// </summary>
public class BattleDirectionBase
{
	#region 定義
	//戦闘スクリプター-共通パス
	protected static readonly string DIRECT_CMN_HEAD_PATH = "script/battle/";
	//戦闘スクリプターファイル-バトル_開始
	protected static readonly string DIRECT_START_FILE_PATH = "start";
	//戦闘スクリプターファイル-バトル_勝利
	protected static readonly string DIRECT_WIN_FILE_PATH = "win";
	//戦闘スクリプターファイル-バトル_敗北
	protected static readonly string DIRECT_LOSE_FILE_PATH = "lose";
	//戦闘スクリプターファイル-バトル_イベント終了
	protected static readonly string DIRECT_EVENT_END_FILE_PATH = "event_end";
	//戦闘スクリプターファイル-次の戦闘へ
	protected static readonly string DIRECT_NEXTBATTLE_FILE_PATH = "nextbattle";
	//戦闘スクリプターファイル-ターンフェイズ
	protected static readonly string DIRECT_TURNPHASE_FILE_PATH = "turnphase";
	//戦闘スクリプターファイル-パーティーフェイズ
	protected static readonly string DIRECT_USERPHASE_FILE_PATH = "userphase";
	//戦闘スクリプターファイル-入力開始
	protected static readonly string DIRECT_INPUTSTART_FILE_PATH = "inputstart";
	//戦闘スクリプターファイル-入力完了
	protected static readonly string DIRECT_INPUTEND_FILE_PATH = "inputend";
	//戦闘スクリプターファイル-実行開始
	protected static readonly string DIRECT_ACTIONSTART_FILE_PATH = "actionstart";
	//戦闘スクリプターファイル-パーティーフェイズ終了
	protected static readonly string DIRECT_USERPHASEEND_FILE_PATH = "userphaseend";
	//戦闘スクリプターファイル-エネミーフェイズ
	protected static readonly string DIRECT_ENEMYPHASE_FILE_PATH = "enemyphase";
	//戦闘スクリプターファイル-エネミーフェイズ終了
	protected static readonly string DIRECT_ENEMYPHASEEND_FILE_PATH = "enemyphaseend";
	//戦闘スクリプターファイル-ターン数
	protected static readonly string DIRECT_TURNCOUNT_FILE_PATH = "turncount";
	//戦闘スクリプターファイル-システムメッセージ
	protected static readonly string DIRECT_SYSMSG_FILE_PATH = "sysmsg";
	//戦闘スクリプターファイル-通信待合
	protected static readonly string DIRECT_WAITMSG_FILE_PATH = "waitmsg";
	//戦闘スクリプターファイル-コスト
	protected static readonly string DIRECT_COST_FILE_PATH = "cost";
	//戦闘スクリプターファイル-ドローマネージャー
	protected static readonly string DIRECT_DRAWMGR_FILE_PATH = "drawmgr";
	//戦闘スクリプター-カード
	protected static readonly string DIRECT_DRAW_FILE_PATH = "draw";
	//戦闘スクリプターファイル-バフ・デバフ付与(パーティー)
	protected static readonly string DIRECT_BUFFEFFECT_PLAYER_FILE_PATH_FMT = "player_buffeffect_{0:d3}";
	//戦闘スクリプターファイル-バフ・デバフ付与(エネミー)
	protected static readonly string DIRECT_BUFFEFFECT_ENEMY_FILE_PATH_FMT = "enemy_buffeffect_{0:d3}";
	//戦闘スクリプターファイル-バフ・デバフ解除(パーティー)
	protected static readonly string DIRECT_PLAYER_BUFFRELEASE_FILE_PATH = "player_buffrelease";
	//戦闘スクリプターファイル-バフ・デバフ解除(エネミー)
	protected static readonly string DIRECT_ENEMY_BUFFRELEASE_FILE_PATH = "enemy_buffrelease";
	
	//戦闘スクリプター-バリュー名-結果拡張コマンド
	protected static readonly string DIRECT_RESULTCMD_VALUE_NAME_FMT = "resultcmd{0:d}";
	//戦闘スクリプター-バリュー名-結果拡張コマンドインデックス
	protected static readonly string DIRECT_RESULTCMD_IDX_VALUE_NAME = "resultcmd_idx";
	//戦闘スクリプター-バリュー名-カメラ
	protected static readonly string DIRECT_CAMERA_VALUE_NAME = "camera";
	//戦闘スクリプター-バリュー名-マップ
	protected static readonly string DIRECT_MAP_VALUE_NAME = "map";
	//戦闘スクリプター-バリュー名-システムメッセージ
	protected static readonly string DIRECT_SYSMSG_VALUE_NAME = "sysmsg";
	//戦闘スクリプター-バリュー名-UI
	protected static readonly string DIRECT_BATTLE_UI_VALUE_NAME = "btl_ui";
	//戦闘スクリプター-バリュー名-ソロ
	protected static readonly string DIRECT_IS_SOLO_VALUE_NAME = "is_solo";
	//戦闘スクリプター-バリュー名-２D表示
	protected static readonly string DIRECT_IS_2D_VALUE_NAME = "is_2d";
	//戦闘スクリプター-バリュー名-クリア
	protected static readonly string DIRECT_IS_CLEAR_VALUE_NAME = "is_clear";
	//戦闘スクリプター-バリュー名-経過ターン数
	protected static readonly string DIRECT_TURN_NUM_VALUE_NAME = "turn_num";
	//戦闘スクリプター-バリュー名-コスト回復
	protected static readonly string DIRECT_COST_HEAL_VALUE_NAME = "cost_heal";
	//戦闘スクリプター-バリュー名-コスト追加
	protected static readonly string DIRECT_COST_ADD_VALUE_NAME = "cost_add";
	//戦闘スクリプター-バリュー名-シャッフル
	protected static readonly string DIRECT_SHUFFLE_VALUE_NAME = "shuffle";
	//戦闘スクリプター-バリュー名-カード
	protected static readonly string DIRECT_HAND_VALUE_NAME = "hand";
	//戦闘スクリプター-バリュー名-カードインデックス
	protected static readonly string DIRECT_HAND_IDX_VALUE_NAME = "hand_idx";
	//戦闘スクリプター-バリュー名-カードアイコン
	protected static readonly string DIRECT_HAND_ICON_VALUE_NAME = "hand_icon";
	//戦闘スクリプター-バリュー名-カードアイコン（プレイ時のカード表示に使用）
	protected static readonly string DIRECT_CARD_ICON_VALUE_NAME = "card_icon";
	//戦闘スクリプター-バリュー名-ターゲットインデックス
	protected static readonly string DIRECT_TARGET_IDX_VALUE_NAME = "target_idx";
	//戦闘スクリプター-バリュー名-ターゲット結果コマンドコマンド
	protected static readonly string DIRECT_TARGET_RESULTCMD_VALUE_NAME = "target_resultcmd";
	//戦闘スクリプター-バリュー名-ターゲット役名インデックス
	protected static readonly string DIRECT_TARGET_ROLE_IDX_VALUE_NAME = "target_role_idx";
	//戦闘スクリプター-バリュー名-ターゲット名
	protected static readonly string DIRECT_TARGET_NAME_VALUE_NAME = "target_name";
	//戦闘スクリプター-バリュー名-表示位置
	protected static readonly string DIRECT_DISP_POS_VALUE_NAME = "disp_pos";
	//戦闘スクリプター-バリュー名-自分自身
	protected static readonly string DIRECT_IS_SELF_VALUE_NAME = "is_self";
	//戦闘スクリプター-バリュー名-仲間感情
	protected static readonly string DIRECT_IS_HELP_VALUE_NAME = "is_help";
	//戦闘スクリプター-バリュー名-スキル
	protected static readonly string DIRECT_IS_SKILL_VALUE_NAME = "is_skill";
	//戦闘スクリプター-バリュー名-非表示メッセージ
	protected static readonly string DIRECT_IS_DISPMSG_VALUE_NAME = "is_dispmsg";
	//戦闘スクリプター-バリュー名-役職ID
	protected static readonly string DIRECT_ROLE_ID_VALUE_NAME = "role_id";
	//戦闘スクリプター-バリュー名-ヒットエフェクト再生
	protected static readonly string DIRECT_IS_PLAY_HIT_FX_VALUE_NAME = "is_play_hit_fx";
	//戦闘スクリプター-バリュー名-Hit数
	protected static readonly string DIRECT_CHAIN_NUM_VALUE_NAME = "chain_num";
	//戦闘スクリプター-バリュー名-ダメージ数値
	protected static readonly string DIRECT_DAMAGE_VALUE_NAME = "damage";
	//戦闘スクリプター-バリュー名-回復数値
	protected static readonly string DIRECT_HEAL_VALUE_NAME = "heal";
	//戦闘スクリプター-バリュー名-バフ
	protected static readonly string DIRECT_BUFF_VALUE_NAME = "buff";
	//戦闘スクリプター-バリュー名-バフ種別
	protected static readonly string DIRECT_BUFF_KIND_VALUE_NAME = "buff_kind";
	//戦闘スクリプター-バリュー名-バフ失敗
	protected static readonly string DIRECT_BUFF_FAILED_VALUE_NAME = "buff_failed";
	//戦闘スクリプター-バリュー名-バフのパラメータ
	protected static readonly string DIRECT_BUFF_PARAM_VALUE_NAME_FMT = "buff_param{0:d2}";
	//戦闘スクリプター-バリュー名-バフ文言
	protected static readonly string DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT = "buff_param{0:d2}_msg";
	//戦闘スクリプター-バリュー名-バフメッセージ配置位置
	protected static readonly string DIRECT_BUFF_MSG_IDX_VALUE_NAME = "buff_msg_idx";
	//戦闘スクリプター-バリュー名-バフ解除のパラメータ
	protected static readonly string DIRECT_BUFFRELEASE_PARAM_VALUE_NAME_FMT = "buffrelease_param{0:d2}";
	//戦闘スクリプター-バリュー名-バフ解除文言
	protected static readonly string DIRECT_BUFFRELEASE_PARAM_MSG_VALUE_NAME_FMT = "buffrelease_param{0:d2}_msg";
	//戦闘スクリプター-バリュー名-バフ解除失敗
	protected static readonly string DIRECT_BUFFRELEASE_FAILED_VALUE_NAME = "buffrelease_failed";
	//戦闘スクリプター-バリュー名-HP
	protected static readonly string DIRECT_HP_VALUE_NAME = "hp";
	//戦闘スクリプター-バリュー名-属性
	protected static readonly string DIRECT_ATTR_VALUE_NAME = "attr";
	//戦闘スクリプター-バリュー名-属性倍率
	protected static readonly string DIRECT_ATTR_RATE_VALUE_NAME = "attr_rate";
	//戦闘スクリプター-バリュー名-クリティカル
	protected static readonly string DIRECT_CRITICAL_VALUE_NAME = "critical";
	//戦闘スクリプター-バリュー名-カードID
	protected static readonly string DIRECT_CARD_ID_VALUE_NAME = "card_id";
	//戦闘スクリプター-バリュー名-スキルの詠唱文
	protected static readonly string DIRECT_SKILL_INVOKEWORD_NAME = "skill_invokeword";
	//戦闘スクリプター-バリュー名-スキルの詠唱文の音声
	protected static readonly string DIRECT_SKILL_INVOKEVOICE_ID_NAME = "skill_invokevoice_id";
	//戦闘スクリプター-バリュー名-スキル名
	protected static readonly string DIRECT_SKILL_NAME_VALUE_NAME = "skill_name";
	//戦闘スクリプター-バリュー名-スキルサブ名
	protected static readonly string DIRECT_SKILL_SUBNAME_VALUE_NAME = "skill_subname";
	//戦闘スクリプター-バリュー名-スキルレベル
	protected static readonly string DIRECT_SKILL_LV_VALUE_NAME = "skill_lv";
	//戦闘スクリプター-バリュー名-スキルターゲット
	protected static readonly string DIRECT_SKILL_TARGET_VALUE_NAME = "skill_target";
	//戦闘スクリプター-バリュー名-スキル属性
	protected static readonly string DIRECT_SKILL_ATTR_VALUE_NAME = "skill_attr";
	//戦闘スクリプター-バリュー名-スキル種別
	protected static readonly string DIRECT_SKILL_TYPE_VALUE_NAME = "skill_type";
	//戦闘スクリプター-バリュー名-スキル物理種別
	protected static readonly string DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME = "skill_physics_type";
	//戦闘スクリプター-バリュー名-カットインの種類
	protected static readonly string DIRECT_CUTIN_KIND_VALUE_NAME = "cutin_kind";
	//戦闘スクリプター-バリュー名-ドロップ
	protected static readonly string DIRECT_DROP_VALUE_NAME = "drop";
	//戦闘スクリプター-バリュー名-ドロップカード
	protected static readonly string DIRECT_DROP_CARD_VALUE_NAME = "drop_card";
	//戦闘スクリプター-バリュー名-カードレアリティランク
	protected static readonly string DIRECT_CARD_RARITYRANK_VALUE_NAME = "card_rarityrank";
	//戦闘スクリプター-バリュー名-プレイヤーパネル
	protected static readonly string DIRECT_PLAYER_PANEL_VALUE_NAME = "player_panel";
	//戦闘スクリプター-バリュー名-プレイヤー顔
	protected static readonly string DIRECT_PLAYER_FACE_VALUE_NAME = "player_face";
	//戦闘スクリプター-バリュー名-プレイヤーアーサータイプ
	protected static readonly string DIRECT_PLAYER_ARTHUR_TYPE_NAME = "player_arthur_type";
	//戦闘スクリプター-バリュー名-エネミーがボス？
	protected static readonly string DIRECT_ENEMY_IS_BOSS_VALUE_NAME = "enemy_is_boss";
	//戦闘スクリプター-バリュー名-発動時の相手の立ち位置（前後）
	protected static readonly string DIRECT_ENEMY_TARGET_POS_VALUE_NAME = "enemy_tgt_pos";

	//進行状況
	public enum STEP
	{
		/// <summary>
		/// NONE means no battle is being directed. release and cbBattleEndDirectEnd both return
		/// m_step to this value, and notifyResultCmd discards anything that arrives while it holds.
		/// </summary>
		NONE = 0,
		GAMESTART,				//ゲーム開始
		GAMEEND,				//ゲーム終了

		TURN_PHASE_START,		//TURNフェイズ開始
		TURN_PHASE,				//TURNフェイズ
		TURN_PHASE_END,			//TURNフェイズ終了

		CHARGE,					//チャージ

		USER_PHASE_START,		//パーティーフェイズ開始
		USER_PHASE_INPUTSTART,	//カード選択開始
		USER_PHASE_INPUT,		//カード選択
		USER_PHASE_INPUTEND,	//カード選択完了
		USER_PHASE_ACTION,		//カード実行
		USER_PHASE_ACTION_END,	//カード実行完了		

		ENEMY_PHASE_START,		//エネミーフェイズ開始
		ENEMY_PHASE_ACTION,		//エネミー実行
		ENEMY_PHASE_ACTION_END,	//エネミー実行完了,
		
		/// <summary>
		/// notifyContinue sets CONTINUE_PHASE before it opens the continue window.
		/// notifyContinueEnd sets CONTINUE_PHASE_END and then reports completion through
		/// cbActionDirectEnd.
		/// </summary>
		CONTINUE_PHASE,		//コンティニュー
		CONTINUE_PHASE_END,	//コンティニュー完了,
	}

	//システムメッセージ種別
	protected enum SYSMSG_TYPE
	{
		/// <summary>
		/// getSysMsg adds these numeric values to 100 to pick a string sub-table. ANNOUNCE
		/// therefore selects 100, ACT 101, BUFF 102 and DEBUFF 103.
		/// </summary>
		ANNOUNCE = 0,	//アナウンス
		ACT,			//行動
		BUFF,			//バフ
		DEBUFF,			//デバフ
	}

	#endregion

	#region メンバ変数
	//拡張演出
	protected BattleDirectionExtendBase m_extend_direction = null;
	
	//進行状況
	protected STEP m_step = STEP.NONE;
	//戦闘UI情報
	protected GameObject m_battle_ui = null;
	//ヘッドパスリスト
	protected List<string> m_head_path_list = new List<string>();	
	//演出リスト
	protected List<ScriptorBase> m_direct_list = new List<ScriptorBase>();
	//発動テーブルリスト
	protected List<battle.ResultCmdGroup> m_rescmdgrp_list = new List<battle.ResultCmdGroup>();
	//発動テーブルリスト（選択スキルを後で表示するために使用）
	protected List<battle.ResultCmdGroup> m_postpone_rescmdgrp_list = new List<battle.ResultCmdGroup>();
	//使用BGM
	protected int m_bgm_id = -1;
	//一人用戦闘モード
	protected bool m_is_solo = true;	//true=ソロ(人数の概念は無しで良い),false=マルチ(戦闘人数を参照する必要がある)
	//スキル演出情報
	protected SkillDirection m_skilldirection = new SkillDirection();
	//演出一括実行中
	protected bool m_is_play_hit_fx;	//true=ヒットを表現するエフェクト等を再生する,false=再生しない
	#endregion

	#region プロパティ
	//ヘッドパスリストプロパティ
	public List<string> head_path_list
	{
		// Returns the live list, not a copy. Entries added by callers therefore become extra
		// candidate prefixes in every later loadScriptor call, until release clears the list.
		get { return m_head_path_list; }
	}

	//進行状況プロパティ
	public STEP step
	{
		// Read-only to outsiders. Only the notify, input and end methods of this class and its
		// derived classes change the step.
		get { return m_step; }
	}
	#endregion

	#region メソッド
	//初期化
	public virtual bool initialize( BATTLE5_MODE battle_mode )
	{
		//解放
		release();

		// release has just emptied the list, so the common battle script folder becomes the first
		// and only prefix. Derived initializers that call this base version can add further
		// prefixes after it.
		m_head_path_list.Insert( 0, DIRECT_CMN_HEAD_PATH );

		//拡張演出作成
		switch( battle_mode )
		{
			// Only these four modes get an extension. Any other mode leaves m_extend_direction
			// null (release cleared it), which is why every forwarding call below checks for null
			// first.
			case BATTLE5_MODE.EXPLORE: m_extend_direction = new BattleDirectionExtendSolo(); break;
			case BATTLE5_MODE.STORY: m_extend_direction = new BattleDirectionExtendStory(); break;
			case BATTLE5_MODE.TEAMBATTLE: m_extend_direction = new BattleDirectionExtendTeam(); break;
			case BATTLE5_MODE.PVP: m_extend_direction = new BattleDirectionExtendPvP(); break;
		}

		// PVP counts as solo together with explore and story. TEAMBATTLE, and any mode not listed,
		// sets the multi-player flag.
		switch( battle_mode )
		{
			case BATTLE5_MODE.EXPLORE: 
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.PVP: m_is_solo = true; break;
		    default: m_is_solo = false; break;
		}

		// getInstance is checked first. Instance.initialize(null) runs only when no container
		// exists yet, and if it returns false initialize fails as a whole. An existing container
		// is reused without being initialized again.
		if( TSingleton<BuffIconDataContainer>.getInstance == null &&
			!TSingleton<BuffIconDataContainer>.Instance.initialize( null ) )
		{
			return false;
		}

		if( TSingleton<EnemyTargetDataContainer>.getInstance == null &&
			!TSingleton<EnemyTargetDataContainer>.Instance.initialize( null ) )
		{
			return false;
		}

		// Reaching here means the extension (if the mode has one) and both data containers are
		// ready.
		return true;
	}

	//解放
	public virtual void release()
	{
		// Resets progress, BGM and the cached UI root. The extension is released before its
		// reference is dropped, so a later initialize always starts from a fresh extension.
		m_head_path_list.Clear();

		m_step = STEP.NONE;
	
		m_bgm_id = -1;
		
		m_battle_ui = null;
									
		if( m_extend_direction != null )
		{
			m_extend_direction.release();
			m_extend_direction = null;
		}

		// The shared containers are released here even though initialize created them only when
		// absent. Release and initialize therefore have to stay paired across battles.
		if( TSingleton<BuffIconDataContainer>.getInstance != null )
		{
			TSingleton<BuffIconDataContainer>.getInstance.release();
		}

		if( TSingleton<EnemyTargetDataContainer>.getInstance != null )
		{
			TSingleton<EnemyTargetDataContainer>.getInstance.release();
		}
	}
	#endregion

	#region メソッド(純粋仮想)
	//カメラオブジェクト取得
	public virtual GameObject getCameraObj()
	{
		// Base returns null. The next-battle script receives whatever a derived class returns here
		// as its "camera" value.
		return null;
	}

	//カメラゲッター
	public virtual Camera getCamera()
	{
		return null;
	}

	//演出中か
	public bool isDirect()
	{
		// True while any script sits in m_direct_list. notifyResultCmdEnd and
		// notifyBtlActResultCmdEnd use this to hold back cbActionDirectEnd until playback has
		// drained. In this class only cbBattleEndDirectEnd empties the list.
		return m_direct_list.Count > 0 ? true : false;
	}

	//アクション中か
	public virtual bool isAction()
	{
		// Base never reports an action in progress. Derived classes override this to describe
		// their own action playback.
		return false;
	}

	//続行演出コールバック
	public void onExecContinue()
	{
		// Continue and cancel choices from the continue window are only meaningful to the mode
		// extension. With no extension they do nothing.
		if( m_extend_direction != null )
		{
			m_extend_direction.onExecContinue();
		}
	}
	public void onCancelContinue()
	{
		if( m_extend_direction != null )
		{
			m_extend_direction.onCancelContinue();
		}
	}

	//次の戦闘演出終了コールバック
	public virtual void cbNextBattleDirectEnd( ScriptorBase scriptor  )
	{
		// The finished scriptor is not inspected. Completion is only relayed to the extension,
		// which owns what happens between chained battles.
		if( m_extend_direction != null )
		{
			m_extend_direction.cbNextBattleDirectEnd();
		}
	}
	//戦闘開始演出終了コールバック
	public virtual void cbBattleStartDirectEnd()
	{
		// Battle-start completion is only relayed to the extension.
		if( m_extend_direction != null )
		{
			m_extend_direction.cbBattleStartDirectEnd();
		}
	}

	//戦闘終了演出終了コールバック
	public virtual void cbBattleEndDirectEnd( ScriptorBase scriptor )
	{
		// The list is cleared and the step reset before battleEnd is called on the manager. Any
		// result notifications that come in afterwards then hit the NONE guard in notifyResultCmd.
		m_direct_list.Clear();
		
		m_step = STEP.NONE;
		
		//戦闘終了
		TSingleton<battle.BattleMgr>.getInstance.battleEnd();

		if( m_extend_direction != null )
		{	
			//拡張演出の終了コールバック
			m_extend_direction.cbBattleEndDirectEnd();
			
			//次の戦闘
			if( m_extend_direction.isNextBattle() )
			{
				//ハンド解放(次の戦闘で設定箇所がないとオブジェクトが残ってしまうため)
				if( TMonoBehaviourSingleton<ui.battle.HandSet>.Instance != null )
				{
					TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.release();
				}
				//コスト解放(次の戦闘で設定箇所がないとオブジェクトが残ってしまうため)
				if( TMonoBehaviourSingleton<ui.battle.CostSet>.Instance != null )
				{
					TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.release();
				}
				//エネミー解放(次の戦闘で設定箇所がないとオブジェクトが残ってしまうため)
				if( TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance != null )
				{
					TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.release();
				}
				//ハンドリセット(次の戦闘で設定箇所がない場合、リソースがアンロードされるため)
				if( TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance != null )
				{
					TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.resetHand();
				}

				// Chains straight into the next-battle script. Its completion goes to
				// cbNextBattleDirectEnd, which hands control back to the extension.
				Scriptor script = null;
	
				loadScriptor( out script, DIRECT_NEXTBATTLE_FILE_PATH);
	
				// The map comes from the manager's current map id. A missing model is passed to
				// the script as a null model value, not skipped.
				battle.MapModel map_model = TSingleton<battle.MapLoader>.getInstance.GetMapModel( TSingleton<battle.BattleMgr>.getInstance.function.getMapID() );

				bool is_boss = battle.BattleDefs.isBoss( TSingleton<battle.BattleMgr>.getInstance.function.getEnemyType() );

				script.setValue( DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject( getCameraObj() ) );
				script.setValue( DIRECT_MAP_VALUE_NAME, new ScriptorVariableModel( map_model == null ? null : map_model.model ) );
				// Scriptor values are integers, so the boss check is encoded as 1 or 0 for the
				// script to branch on.
				script.setValue( DIRECT_ENEMY_IS_BOSS_VALUE_NAME, new ScriptorVariableInt( is_boss ? 1 : 0 ) );
				
				script.start( false, cbNextBattleDirectEnd);
			}
		}
	}

	//実行演出終了コールバック
	public virtual void cbActionDirectEnd( ScriptorBase scriptor )
	{
	}

	//演出終了通知
	public virtual void _cbActionDirectEnd( ScriptorBase scriptor )
	{
		// Unlike cbActionDirectEnd, this reports completion to BattleDirectionMgr rather than to a
		// derived class.
		TSingleton<BattleDirectionMgr>.getInstance.notifyDirectionEnd();
	}

	//結果発動通知処理
	public void notifyResultCmd( battle.ResultCmdGroup res_cmd_grp )
	{
		// While the step is NONE there is no phase to attach directions to, so the group is
		// dropped and not queued.
		if( m_step == STEP.NONE )
		{
			//何もしていないので処理しない
			return;
		}

		// split(0) breaks the incoming group into subgroups. Each subgroup is routed on its own
		// front command.
		List<battle.ResultCmdGroup> res_cmd_grps = res_cmd_grp.split( 0 );

		for( int res_cmd_idx = 0; res_cmd_idx < res_cmd_grps.Count; res_cmd_idx++ )
		{
			battle.ResultCmdGroup tmp_res_cmd_grp = res_cmd_grps[ res_cmd_idx ];

			switch( tmp_res_cmd_grp.front.cmd )
			{
				// Skill, card-skill and buff-effect groups wait in the postponed list.
				// popPostponeActionDirect moves them one at a time, in arrival order, into
				// m_rescmdgrp_list.
				case BATTLE5_RESULT_CMD.SKILL:
				case BATTLE5_RESULT_CMD.CARD_SKILL:
				case BATTLE5_RESULT_CMD.BUFF_EFFECT:
					//処理を後回しにする
					m_postpone_rescmdgrp_list.Add( tmp_res_cmd_grp );
					break;

				default:
					// Every other subgroup is queued for immediate consumption by the derived
					// popActionDirect.
					m_rescmdgrp_list.Add( tmp_res_cmd_grp );
					break;
			}
		}
	}

	//結果発動終了通知処理
	public void notifyResultCmdEnd()
	{
		// popActionDirect returns true when it has started another queued direction. The base
		// version always returns false.
		if( popActionDirect() )
		{
			//次の結果発動演出を再生
			return;
		}
		
		// A direction is still playing, so completion is reported later by that script's end
		// callback instead.
		if( isDirect() )
		{
			//演出中なら完了になるまで処理しない
			return;
		}
			
		// Runs only when nothing is queued and nothing is playing. The null argument tells the
		// callback no scriptor finished.
		cbActionDirectEnd( null );
	}

	//結果発動通知処理(戦闘アクション中)
	public void notifyBtlActResultCmd( battle.ResultCmdGroup res_cmd_grp )
	{
		// During a battle action the whole group is queued unsplit and never postponed. This path
		// also skips the step guard that notifyResultCmd applies.
		m_rescmdgrp_list.Add( res_cmd_grp );		
	}

	//結果発動終了通知処理(戦闘アクション中)
	public void notifyBtlActResultCmdEnd()
	{
		// Follows the same drain rule as notifyResultCmdEnd: start the next queued direction, else
		// wait for playing scripts, else report completion.
		if( popActionDirect() )
		{
			//次の結果発動演出を再生
			return;
		}
		
		if( isDirect() )
		{
			//演出中なら完了になるまで処理しない
			return;
		}
			
		cbActionDirectEnd( null );
	}

	//戦闘開始通知処理
	public virtual void notifyBattleStart()
	{
		// The notify entry points stay thin so derived classes can override battleStart and
		// battleEnd without repeating this dispatch.
		battleStart();
	}

	//戦闘終了通知処理
	public virtual void notifyBattleEnd()
	{
		battleEnd();
	}

	//ターンフェイズ開始通知処理
	public virtual void notifyTurnPhase()
	{
	}

	//ターンフェイズ終了通知処理
	public virtual void notifyTurnPhaseEnd()
	{
		// No script is played for the end of a turn phase. Completion is reported at once so the
		// next phase can proceed.
		m_step = STEP.TURN_PHASE_END;
		cbActionDirectEnd( null );
	}

	//チャージ演出通知処理
	public virtual void notifyChargeDirection()
	{
	}

	//パーティーフェイズ開始通知処理
	public virtual void notifyUserPhase()
	{
		// The step is set before the panels are notified and the script is loaded, so any callback
		// they trigger already sees USER_PHASE_START.
		m_step = STEP.USER_PHASE_START;		
		
		//プレイ時のハンドの表示状態をリセット
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyUserPhase();

		Scriptor script = null;
		
		loadScriptor( out script, DIRECT_USERPHASE_FILE_PATH);
		
		//カード配置切り替え
		script.AddSignalFunc( "ShowHandSet", notifySignalShowHandSet );

		// The script is listed before start so isDirect is already true while it plays. The
		// "ShowHandSet" signal lets the script decide when the hand appears.
		m_direct_list.Add( script );
		script.start( false, cbActionDirectEnd );
		
		if( m_extend_direction != null )
		{	
			// The extension receives the same script, so it can attach its own values or signals
			// to the phase script.
			m_extend_direction.notifyUserPhase( script );
		}
	}

	//入力開始通知処理
	public virtual void notifyInputStart()
	{
		//カード選択開始初期化処理
		inputStart();

		Scriptor script = null;

		// The input-start script is optional and is not added to m_direct_list. isDirect therefore
		// ignores it, and when it fails to load no completion callback is made.
		if( loadScriptor( out script, DIRECT_INPUTSTART_FILE_PATH) )
		{
			script.start( false, cbActionDirectEnd );
		}
	}

	//入力終了通知処理
	public virtual void notifyInputEnd()
	{
		//入力完了処理
		inputEnd();

		Scriptor script = null;

		// The input-end script registers "HideHandSet", so the hand hides at a point the script
		// chooses. When the load fails the hand is not hidden by this path.
		if( loadScriptor( out script, DIRECT_INPUTEND_FILE_PATH) )
		{
			//カード配置切り替え
			script.AddSignalFunc( "HideHandSet", notifySignalHideHandSet );
			script.start( false, cbActionDirectEnd );
		}
	}

	//カードプレイ通知処理
	public void notifyCardPlay()
	{
		// Card plays are only meaningful to the mode extension, so both play notifications are
		// forwarded unchanged.
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyCardPlay();
		}
	}

	//カード自動プレイ通知処理
	public void notifyCardPlayAuto()
	{
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyCardPlayAuto();
		}
	}

	//カードプレイ演出通知処理
	public void notifyCardPlayDirection()
	{
		// Forwards to the hand UI without a null check, so the HandSet singleton must exist during
		// card play.
		TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.notifyCardPlayDirection();
	}

	//実行開始通知処理
	public virtual void notifyActionStart()
	{
		Scriptor script = null;

		// The current step decides the transition. After input end, the party action starts and
		// the actionstart script plays. After enemy phase start, the step only advances. Any other
		// step stays as it is and plays nothing.
		switch( m_step )
		{
			case STEP.USER_PHASE_INPUTEND:
				m_step = STEP.USER_PHASE_ACTION;
				
				//プレイ時のハンドの表示状態を設定
				TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyActionStart();
				TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyActionStart();
				
				if( loadScriptor( out script, DIRECT_ACTIONSTART_FILE_PATH) )
				{
					m_direct_list.Add( script );	
					script.start( false, cbActionDirectEnd );
				}
				break;

			case STEP.ENEMY_PHASE_START:
				m_step = STEP.ENEMY_PHASE_ACTION;
				break;
		}
		
		if( m_extend_direction != null )
		{	
			// script is null on the enemy path, when the load failed, or when the step matched no
			// case, so the extension must accept a null script.
			m_extend_direction.notifyActionStart( script );
		}
	}

	//実行終了通知処理
	public virtual void notifyActionEnd()
	{
		Scriptor script = null;

		// A matching phase-end script is started and the method returns, leaving completion to
		// that script. If the load fails or the step matches neither case, cbActionDirectEnd runs
		// at once. For example, USER_PHASE_ACTION becomes USER_PHASE_ACTION_END and plays
		// "userphaseend".
		switch( m_step )
		{
			case STEP.USER_PHASE_ACTION:
				m_step = STEP.USER_PHASE_ACTION_END;
				if( loadScriptor( out script, DIRECT_USERPHASEEND_FILE_PATH) )
				{
					m_direct_list.Add( script );
					script.start( false, cbActionDirectEnd );
					return;
				}
				break;

			case STEP.ENEMY_PHASE_ACTION:
				m_step = STEP.ENEMY_PHASE_ACTION_END;
				if( loadScriptor( out script, DIRECT_ENEMYPHASEEND_FILE_PATH) )
				{
					m_direct_list.Add( script );
					script.start( false, cbActionDirectEnd );
					return;
				}
				break;
		}
		
		cbActionDirectEnd( null );
	}

	//エネミーフェイズ開始通知処理
	public virtual void notifyEnemyPhase()
	{
		// The enemy-phase script is optional. Without it, completion is reported immediately. The
		// extension is notified afterwards in both cases.
		m_step = STEP.ENEMY_PHASE_START;

		Scriptor script = null;

		if( loadScriptor( out script, DIRECT_ENEMYPHASE_FILE_PATH) )
		{
			m_direct_list.Add( script );
			script.start( false, cbActionDirectEnd );
		}
		else
		{
			cbActionDirectEnd( null );
		}

		if( m_extend_direction != null )
		{
			m_extend_direction.notifyEnemyPhase();
		}
	}

	//コンティニュー開始通知処理
	public virtual void notifyContinue()
	{
		// The window opens only if a CmnWindowContinue instance exists. See openContinue.
		m_step = STEP.CONTINUE_PHASE;

		openContinue();
	}

	//コンティニュー終了通知処理
	public virtual void notifyContinueEnd()
	{
		// Completion is reported immediately because the continue decision has already been made
		// by the time this arrives.
		m_step = STEP.CONTINUE_PHASE_END;

		cbActionDirectEnd( null );
	}

	//切断通知処理
	public virtual void notifyDisconnect()
	{
		// The continue window is closed before the extension handles the disconnect, so no
		// continue prompt stays on screen.
		closeContinue();

		if( m_extend_direction != null )
		{
			m_extend_direction.notifyDisconnect();
		}
	}

	//戦闘復帰結果通知
	public virtual void notifyComebackResult()
	{
		// The comeback and synchro-wait notifications have no base behaviour and are forwarded to
		// the extension as they are.
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyComebackResult();
		}
	}

	//ルーム復帰結果通知
	public virtual void notifyRoomComeback()
	{
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyRoomComeback();
		}
	}

	//復帰失敗結果通知
	public virtual void notifyComebackFailed()
	{
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyComebackFailed();
		}
	}

	//復帰待ち通知
	public virtual void notifyOpenSynchroWait()
	{
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyOpenSynchroWait();
		}
	}

	//復帰待ち終了通知
	public virtual void notifyCloseSynchroWait()
	{
		if( m_extend_direction != null )
		{
			m_extend_direction.notifyCloseSynchroWait();
		}
	}
	#endregion

	#region メソッド(演出スクリプターシグナル)
	//シグナル ON/OFF
	public void notifySignalInUI( ScriptorBase scriptor )
	{
		// Signal handlers match the ScriptorBase callback shape so scripts can call them by name.
		// battleEnd registers the out variant as "OutUI".
		inoutUI( true );
	}

	public void notifySignalOutUI( ScriptorBase scriptor )
	{
		inoutUI( false );		
	}

	//シグナル ハンド表示切り替え
	public void notifySignalShowHandSet( ScriptorBase scriptor )
	{
		// Registered as "ShowHandSet" in notifyUserPhase and as "HideHandSet" in notifyInputEnd.
		showHandSet( true );
	}

	public void notifySignalHideHandSet( ScriptorBase scriptor )
	{
		showHandSet( false );		
	}	

	//シグナル コスト回復
	public void notifySignalCostHeal( ScriptorBase scriptor )
	{
		// The result of playCostHeal is written back as cost_heal 1 or 0, so the calling script
		// can branch on whether a heal played.
		scriptor.setValue( DIRECT_COST_HEAL_VALUE_NAME, new ScriptorVariableInt(  TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.playCostHeal() ? 1 : 0 ) );
	}

	//シグナル コスト追加
	public void notifySignalCostAdd( ScriptorBase scriptor )
	{
		// Same pattern as the heal signal: the result of playCostAdd is returned to the script as
		// cost_add 1 or 0.
		scriptor.setValue( DIRECT_COST_ADD_VALUE_NAME, new ScriptorVariableInt(  TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.playCostAdd() ? 1 : 0 ) );
	}
	
	//シグナル ドロー
	public void notifySignalDraw( ScriptorBase scriptor )
	{
		//ドロー要求初期値
		scriptor.setValue( DIRECT_HAND_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );

		// hand_idx is preset to -1, so the calling script sees -1 when there is no free slot or
		// the draw script fails to load.
		ui.battle.Hand hand = TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.getDrawTarget();

		//引く枠なし
		if( hand == null )
		{
			return;
		}

		// The slot is reset and its draw flag cleared before the draw script takes the hand object
		// over.
		hand.initHand();

		hand.draw = false;
				
		string file_name = DIRECT_DRAW_FILE_PATH;

		Scriptor draw_script = null;

		// The draw script runs alongside the caller. It has no completion callback and is not
		// added to m_direct_list.
		if( loadScriptor( out draw_script, file_name) )
		{
			//レアリティランク
			int rarity_rank = 0;
			
			if( hand.icon.data != null )
			{
				// Rarity is reduced to four ranks. NORMAL, HIGHNORMAL and RARE give 0, SUPERRARE
				// 1, ULTRARARE 2 and MILLIONRARE 3. Any other rarity, or a hand with no data,
				// keeps 0.
				switch( hand.icon.data.rarity )
				{
					case (int)RARITY.NORMAL:
					case (int)RARITY.HIGHNORMAL:
					case (int)RARITY.RARE:				rarity_rank = 0;		break;
					
					case (int)RARITY.SUPERRARE:			rarity_rank = 1;		break;
					
					case (int)RARITY.ULTRARARE:			rarity_rank = 2;		break;
					
					case (int)RARITY.MILLIONRARE:		rarity_rank = 3;		break;
				}
			}
			
			// The hand object is deactivated before being passed as "hand", so what is seen of it
			// from here on is up to the draw script.
			hand.gameObject.SetActive( false );
			
			draw_script.setValue( DIRECT_HAND_VALUE_NAME, new ScriptorVariableGameObject( hand.gameObject ) );
			draw_script.setValue( DIRECT_HAND_IDX_VALUE_NAME, new ScriptorVariableInt( hand.index ) );
			draw_script.setValue( DIRECT_CARD_RARITYRANK_VALUE_NAME, new ScriptorVariableInt( rarity_rank ) );
			draw_script.start( false );		
						
			// The caller's hand_idx moves off -1 only after the draw script has actually started.
			scriptor.setValue( DIRECT_HAND_IDX_VALUE_NAME, new ScriptorVariableInt( hand.index ) );
		}
	}

	//シグナル 結果演出-演出対象情報取得
	public void notifySignalGetResultCmdTarget( ScriptorBase scriptor )
	{
		// The script asks for a target by setting target_idx (the nth match), target_resultcmd (an
		// enum name) and optionally target_role_idx before raising this signal.
		ScriptorVariableInt target_idx_var = scriptor.getValue<ScriptorVariableInt>( DIRECT_TARGET_IDX_VALUE_NAME );
		ScriptorVariableString target_resultcmd_var = scriptor.getValue<ScriptorVariableString>( DIRECT_TARGET_RESULTCMD_VALUE_NAME );
		ScriptorVariableInt target_role_idx_var = scriptor.getValue<ScriptorVariableInt>( DIRECT_TARGET_ROLE_IDX_VALUE_NAME );

		// The do/while(false) lets every failed check break to the shared tail, which writes -1
		// back. Only a full success returns early.
		do
		{
			if( target_idx_var == null || target_resultcmd_var == null )
			{
				break;
			}

			int target_idx = target_idx_var.getInt();

			if( target_idx < 0 )
			{
				break;
			}

			//対象結果拡張コマンド
			BATTLE5_RESULT_CMD target_resultcmd = (BATTLE5_RESULT_CMD)Global.parseEnum( typeof(BATTLE5_RESULT_CMD), target_resultcmd_var.getString(), "ERR" );

			//結果拡張コマンドインデックス
			int res_val_idx = -1;

			//結果拡張コマンド
			ScriptorVariableResultCmd res_val = null;

			//対象キャラ
			BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;
		
			//結果拡張コマンド子？
			if( battle.BattleDefs.isResultCmdGroupChild( target_resultcmd ) )
			{
				// A missing role index variable becomes -1, which means "any role" in
				// getScriptorVaribleResultCmd.
				int target_role_idx = target_role_idx_var == null ? -1 : target_role_idx_var.getInt();

				// Searches resultcmd0, resultcmd1 and so on for the target_idx-th matching
				// command. res_val_idx receives the slot number where the search stopped.
				res_val = getScriptorVaribleResultCmd( ref res_val_idx, scriptor, target_resultcmd, target_idx, target_role_idx );

				battle.ResultCmd res_cmd = null;
				
				if( res_val == null )
				{
					break;
				}

				res_cmd = res_val.getResultCmd();

				// args[0] of a child command holds the member type, and that decides which panel
				// serves as the target.
				member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
			}

			//パーティー
			if( battle.BattleDefs.isUserMember( member_type ) )
			{
				// For a command that is not a child command, member_type stays NONE. The branch
				// taken then depends only on how BattleDefs classifies NONE.
				ui.battle.ArthurPanelBase tmp_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
				if( tmp_panel == null )
				{
					break;
				}
				
				// The matched slot number is written before the panel fills in its common values,
				// so the script can read resultcmdN for the same target.
				scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( res_val_idx ) );				
				tmp_panel.setScriptorCommonValue( scriptor );
			}

			//エネミー
			else if( battle.BattleDefs.isEnemyMember( member_type ) )
			{
				ui.battle.Enemy tmp_panel = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
				
				if( tmp_panel == null )
				{
					break;
				}

				scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( res_val_idx ) );
				tmp_panel.setScriptorCommonValue( scriptor );
			}

			//対象なし
			else
			{
				break;
			}
		
			return;
		
		}while(false);
		
		// Failure tail. Both indices are set to -1 so the script can tell that no target was
		// resolved.
		scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
		scriptor.setValue( DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
	}

	//シグナル 結果演出-結果拡張コマンド(子)実行
	public void notifySignalExecResultCmdGrandson( ScriptorBase scriptor )
	{
		// The value name is formatted from index 0, so it reads the command the panel scripts
		// store as "resultcmd0".
		ScriptorVariableResultCmd res_cmd_val = scriptor.getValue<ScriptorVariableResultCmd>( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ) );

		if( res_cmd_val == null )
		{
			return;
		}

		// Runs the follow-up commands of the stored parent at the moment the script signals, with
		// the parent passed along for context.
		execResultCmdGrandson( res_cmd_val.getResultCmd(), res_cmd_val.getResultCmdChild() );
	}

	//シグナル バフ・デバフ演出-結果演出-バフ適用
	public void notifySignalApplyBuff( ScriptorBase scriptor )
	{
		// Raised as "ApplyBuff" by the buff and buff-release scripts that execResultCmdChild
		// builds, so the buff state changes mid-animation rather than at start.
		ScriptorVariableResultCmd res_val = scriptor.getValue<ScriptorVariableResultCmd>( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ) );

		if( res_val == null )
		{
			return;
		}

		battle.ResultCmd res_cmd = res_val.getResultCmd();

		// Commands other than these three are ignored. For BUFF_RELEASE, applyBuff only runs the
		// follow-up commands.
		switch( res_cmd.cmd )
		{
			case BATTLE5_RESULT_CMD.BUFF_RELEASE:
			case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
			case BATTLE5_RESULT_CMD.BUFF:
				applyBuff( res_cmd, res_val.getResultCmdChild() );
				break;
		}
	}
	#endregion

	#region メソッド(戦闘デバッグ)
	//戦闘デバッグコマンド通知処理
	public virtual void notifyBtlDebugCmd()
	{	
		// Each UI set gets the debug notification only if it currently exists, so this is safe to
		// call outside a fully built battle screen.
		if( TMonoBehaviourSingleton<ui.battle.HandSet>.Instance != null )
		{	
			TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.notifyBtlDbgCmd();
		}
		
		if( TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance != null )
		{	
			TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyBtlDbgCmd();
		}

		if( TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance != null )
		{	
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyBtlDbgCmd();
		}		
	}
	#endregion

	#region メソッド(派生用)
	//戦闘開始
	protected virtual void battleStart()
	{
		//ゲーム開始
		m_step = STEP.GAMESTART;
	
		//UIのルートを取得
		if( m_battle_ui == null )
		{
			// The UI root is found by name once and then cached. release resets the cache, so each
			// battle after a release looks it up again.
			m_battle_ui = GameObject.Find( "BattleUI" );
		}

		//戦闘UI表示
		m_battle_ui.SetActive( true );
	
		//コスト初期化
		TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.initialize();
		
		//戦闘BGM取得
		EnemyPartyCsvData enemy_party_data = TSingleton<EnemyPartyDataContainer>.getInstance.getEnemyPartyCsvData( TSingleton<battle.BattleMgr>.getInstance.function.getEnemyPartyID() );

		// Each mode has its own default BGM. PVP uses the field's BGM when field data is found and
		// falls back otherwise.
		switch( TSingleton<battle.BattleMgr>.getInstance.battle_mode )
		{
			case BATTLE5_MODE.EXPLORE: m_bgm_id = 10200; break;
			case BATTLE5_MODE.STORY:   m_bgm_id = 10250; break;
			case BATTLE5_MODE.TEAMBATTLE: m_bgm_id = 10200; break;
			case BATTLE5_MODE.PVP: 
				PvPFieldCsvData field_data = TSingleton<PvPFieldContainer>.getInstance.getData( TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.fieldid );
				m_bgm_id = ( field_data == null ) ? 10200 : field_data.bgm_id;
				break;
		}
	   
		// An enemy party bgm_id other than -1 overrides the mode default. For example, STORY with
		// party bgm_id -1 keeps the story default, while any other value replaces it.
		if( enemy_party_data != null  && enemy_party_data.bgm_id != -1 )
		{
			m_bgm_id = enemy_party_data.bgm_id;
		}

		Sound.changeBGM( m_bgm_id, 2f );

		if( m_extend_direction != null )
		{
			// The extension starts its part only after the UI, cost and BGM are set up.
			m_extend_direction.battleStart();
		}
	}

	//戦闘終了
	protected virtual void battleEnd()
	{
		//ゲーム終了
		m_step = STEP.GAMEEND;

		// The continue window is closed first so a pending continue cannot stay on screen over the
		// end direction.
		closeContinue();

		//勝利?
		if( TSingleton<battle.BattleParamMgr>.getInstance.end_type == battle.BATTLE_END_TYPE.USER_WIN )
		{
			//戦闘報酬取得
			List<proto.RewardInfo> rewards = new List<proto.RewardInfo>( TSingleton<battle.BattleParamMgr>.getInstance.getDropRewardInfos( false ) );
			
			// Drop rewards are registered only on USER_WIN. Each entry is rebuilt as a new
			// RewardInfo carrying type, reward_typeid and num before being added to RewardMgr.
			for( int idx = 0; idx < rewards.Count; idx++ )
			{
				proto.RewardInfo info = new proto.RewardInfo();
				
				info.type = rewards[ idx ].type;
				info.reward_typeid = rewards[ idx ].reward_typeid;
				info.num = rewards[ idx ].num;			
				TSingleton<RewardMgr>.getInstance.addRewardInfo( info );
			}
		}

		//戦闘終了演出		
		string file_name = string.Empty;
		
		Scriptor script = null;
	
		// The end type chooses the script. End types not listed here select no file, so the load
		// fails and the else branch finishes the battle at once.
		switch( TSingleton<battle.BattleParamMgr>.getInstance.end_type )
		{
			case battle.BATTLE_END_TYPE.USER_WIN:		file_name = DIRECT_WIN_FILE_PATH;			break;
			case battle.BATTLE_END_TYPE.ENEMY_WIN:		file_name = DIRECT_LOSE_FILE_PATH;			break;
			case battle.BATTLE_END_TYPE.EVENT_END:		file_name = DIRECT_EVENT_END_FILE_PATH;		break;
		}
		
		if( loadScriptor( out script, file_name) )
		{
			//メンバーデータ
			battle.MemberData player_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( battle.BattleDefs.getPlayerMemberType() );
			
			//最後の戦闘？
			bool is_last = ( TSingleton<battle.BattleMgr>.getInstance.battle_idx + 1 < TSingleton<battle.BattleMgr>.getInstance.battle_count ) ? false : true;

			// "OutUI" lets the end script slide the cost UI and extension UI out when it is ready.
			script.AddSignalFunc( "OutUI", notifySignalOutUI );
			
			script.setValue( DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject( m_battle_ui ) );		
			// is_clear is 1 only for the final battle in the sequence. battle_idx 2 of
			// battle_count 3 gives 3 < 3 false, so it is the last and gets 1; battle_idx 0 of 3
			// gives 0.
			script.setValue( DIRECT_IS_CLEAR_VALUE_NAME, new ScriptorVariableInt( is_last ? 1 : 0 ) );
			// Without player member data, ARTHUR_TYPE.NULL is sent so the script still receives a
			// value.
			script.setValue( DIRECT_PLAYER_ARTHUR_TYPE_NAME, new ScriptorVariableInt( player_data == null ? (int)ARTHUR_TYPE.NULL : (int)player_data.arthur.user_data.arthur_type ) );
			
			m_direct_list.Add( script );			
			// Completion goes to cbBattleEndDirectEnd, which clears the list, ends the battle and
			// may chain the next battle.
			script.start( true, cbBattleEndDirectEnd );
		}
		else
		{
			//ロードできなかったら処理を終了
			cbBattleEndDirectEnd( null );
		}
		
		//一番最初に消す必要があるもの
		if( ui.cmn.CmnWindowContinue.Instance != null )
		{
			// The continue window object is destroyed outright, not just closed, after the end
			// script has started or the end callback has run.
			GameObject.Destroy( ui.cmn.CmnWindowContinue.Instance.gameObject );
		}
		
		if( TMonoBehaviourSingleton<ui.battle.SkillInfoPanel>.Instance != null )
		{
			// The skill info panel is deleted through its singleton helper, and only when it
			// exists.
			TMonoBehaviourSingleton<ui.battle.SkillInfoPanel>.deleteGameObject();
		}

		if( m_extend_direction != null )
		{
			// The extension's battleEnd runs last, after the end direction is set up and the
			// windows are removed.
			m_extend_direction.battleEnd();
		}
	}

	//カード入力開始
	protected virtual void inputStart()
	{
		// The step is set before the hand, arthur and enemy UIs are told, so they see input as
		// started.
		m_step = STEP.USER_PHASE_INPUTSTART;
		
		//プレイ時のハンドの表示状態を設定
		TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.notifyInputStart();
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyInputStart();
		TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyInputStart();

		if( m_extend_direction != null )
		{
			m_extend_direction.inputStart();
		}
	}

	//カード入力完了
	protected virtual void inputEnd()
	{
		// The skill info panel is notified as well as the three sets. It is used here without a
		// null check, so it must exist at input end.
		m_step = STEP.USER_PHASE_INPUTEND;

		//プレイ時のハンドの表示状態を設定
		TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.notifyInputEnd();
		TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyInputEnd();
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyInputEnd();
		
		//スキル情報表示パネル
		TMonoBehaviourSingleton<ui.battle.SkillInfoPanel>.Instance.notifyInputEnd();

		if( m_extend_direction != null )
		{
			m_extend_direction.inputEnd();
		}
	}

	//カードの状態を更新
	protected virtual void updateCard()
	{
		// Refreshes card state in both the hand and the arthur panels, in that order.
		TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.notifyCardUpdate();

		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyCardUpdate();
	}
	#endregion

	#region メソッド(派生なくても使うもの)
	//スクリプターのロード
	protected bool loadScriptor( out Scriptor scriptor , string file_name, ScriptorBase.LoadEndFunc func = null )
	{
		// One candidate name is built per head path by plain concatenation. With the single common
		// prefix and "win", the only candidate is "script/battle/win". All candidates go to
		// loadCSV together.
		scriptor = null;
	       
		ScriptorMgr script_mgr = TSingleton<ScriptorMgr>.getInstance;
	    
		List<string> target_names = new List<string>();

		scriptor = script_mgr.createScriptor<BattleScriptor>( file_name );
		
		for( int idx = 0; idx < m_head_path_list.Count; idx++ )
		{
			target_names.Add( m_head_path_list[ idx ] + file_name );
		}
	
		if( scriptor.loadCSV( target_names.ToArray(), func ) )
		{
			//非同期ロード中?
			if( scriptor.isWaitAsyncLoad() )
			{
				// A load still running asynchronously counts as success. The caller gets a
				// scriptor whose content may not be ready yet, and func is called when loading
				// ends.
				return true;
			}
		
			//有効か?
			if( scriptor.isValid() )
			{
				return true;
			}
		}
		
		// On failure the scriptor is removed from ScriptorMgr and the out value is set to null, so
		// callers must check the return value before using it.
		script_mgr.removeScriptor( scriptor );
		
		scriptor = null;

		Dbg.LogBattle( "■loadScriptor: load err! file_name="+file_name, true );
		
		return false;
	}

	//ダミースクリプターの作成
	protected void createDummyScriptor( out Scriptor scriptor, string script_name )
	{
		// Creates a battle scriptor and sets its script text directly, with no file load.
		ScriptorMgr script_mgr = TSingleton<ScriptorMgr>.getInstance;

		//スクリプターのロード
		scriptor = script_mgr.createScriptor<BattleScriptor>( script_name );

		scriptor.setScript( "#" );
	}

	//結果演出スクリプター-結果拡張コマンド使用バリュー設定
	protected void setResultCmdValue( ref Scriptor scriptor, battle.ResultCmdGroup res_cmd_grp )
	{
		// split(1) subgroups are stored in order as resultcmd0, resultcmd1 and so on, without zero
		// padding. getScriptorVaribleResultCmd stops at the first missing name, so the indices
		// must stay contiguous.
		List<battle.ResultCmdGroup> res_cmd_grps = res_cmd_grp.split( 1 );

		for( int idx = 0; idx < res_cmd_grps.Count; idx++ )
		{
			battle.ResultCmdGroup tmp_res_cmd_grp = res_cmd_grps[ idx ];
			
			scriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, idx ), new ScriptorVariableResultCmd( tmp_res_cmd_grp ) );
		}
	}

	//バフ・デバフ表示-バリュー設定
	protected void setBuffMsgValue( ref Scriptor scriptor, BATTLE_BUFF battle_buff, BATTLE_BUFF_KIND buff_kind, int param_flags, int attr_flags, params int[] buff_params )
	{
		//文言配置位置
		int msg_idx = 0;
		
		// msg_idx tells the script which message layout to use. For CARD_SEAL it is either the
		// fixed value 2 or the fourth parameter. The other kinds leave it at 0.
		switch( battle_buff )
		{
        	case BATTLE_BUFF.CARD_SEAL:
				int cnt = 0;
				//配置位置をカードタイプと属性のどちらかに切り替え
				for( int i = 0; i < 3; i++ )
				{
					if( buff_params[ i ] != -1 )
					{
				  		cnt++;
					}
				}
				// Two or more conditions among the first three parameters select layout 2, and no
				// parameter messages are written. For example, {-1, 2, 8, 0} has two conditions
				// and gives msg_idx 2.
				if( cnt >= 2 )
				{
					//複数のカード条件付きの場合は棄却文言
					msg_idx = 2;
				}
				else
				{
					// With at most one condition, the fourth parameter gives the layout, and the
					// first three become skill-kind, attribute and cost texts. This needs at least
					// four params, which execResultCmdChild always passes.
					msg_idx = buff_params[ 3 ];
					scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0 ),new ScriptorVariableString( getSkillKindMsg( buff_params[ 0 ] ) ) );
					scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 1 ),new ScriptorVariableString( getAttrMsg( buff_params[ 1 ] ) ) );
					scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 2 ),new ScriptorVariableString( getCostMsg( buff_params[ 2 ] ) ) );
				}
           		break;
			// The barrier message is looked up in the common string table using the first
			// parameter.
			case BATTLE_BUFF.ATTACK_BARRIER:
				scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0 ),
                 					new ScriptorVariableString( StrTable.getString( StrTable.MAIN_ID.COMMON, 1005, buff_params[ 0 ] ) ) ); 
				break;
				
        	default:
				// Parameter flags take precedence over attribute flags. When both are 0, no
				// message value is written for this buff.
				if( param_flags != 0 )
				{
					scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0 ),new ScriptorVariableString( getParamMsg( param_flags ) ) );
				}
				else if( attr_flags != 0 )
				{
					scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0 ),new ScriptorVariableString( getAttrMsg( attr_flags ) ) );
				}
          		break;
		}
		
		scriptor.setValue( DIRECT_BUFF_MSG_IDX_VALUE_NAME, new ScriptorVariableInt( msg_idx ) );
        
		// Raw parameters are always written as buff_param00 to buff_param03 (two-digit format),
		// whichever message branch ran.
		for( int idx = 0; idx < buff_params.Length; idx++ )
		{
			scriptor.setValue( string.Format( DIRECT_BUFF_PARAM_VALUE_NAME_FMT, idx ), new ScriptorVariableInt( buff_params[ idx ] ) );
        }
	}

	//バフ・デバフ解除-バリュー設定
	protected void setBuffReleaseMsgValue( ref Scriptor scriptor, int buff_flags, int debuff_flags )
	{
		// Slot 00 holds the buff-side text and flags, slot 01 the debuff-side ones, for the
		// release script.
		scriptor.setValue( string.Format( DIRECT_BUFFRELEASE_PARAM_MSG_VALUE_NAME_FMT, 0 ),new ScriptorVariableString( getSkillRoleKindBuffMsg( buff_flags ) ) );
		scriptor.setValue( string.Format( DIRECT_BUFFRELEASE_PARAM_MSG_VALUE_NAME_FMT, 1 ),new ScriptorVariableString( getSkillRoleKindDebuffMsg( debuff_flags ) ) );

		scriptor.setValue( string.Format( DIRECT_BUFFRELEASE_PARAM_VALUE_NAME_FMT, 0 ), new ScriptorVariableInt( buff_flags ) );
		scriptor.setValue( string.Format( DIRECT_BUFFRELEASE_PARAM_VALUE_NAME_FMT, 1 ), new ScriptorVariableInt( debuff_flags ) );
	}
	#endregion

	#region メソッド(派生あるとき)
	//実行演出を追加する
	protected virtual void addActionDirect( BATTLE5_RESULT_CMD cmd, params object[] args )
	{
	}

	//実行演出を取り出す
	protected virtual bool popActionDirect()
	{
		// The base has no queue consumer, so notifyResultCmdEnd falls through to the isDirect
		// check until a derived class overrides this.
		return false;
	}

	//後まわしにした結果発動通知処理
	protected bool popPostponeActionDirect()
	{
		// Returns false when nothing is postponed. Otherwise the oldest entry moves to the normal
		// queue, so postponed skills play in arrival order through the usual popActionDirect path.
		if( m_postpone_rescmdgrp_list.Count <= 0 )
		{
			return false;
		}
		
		//リストの先頭から取り出し
		battle.ResultCmdGroup tmp_res_cmd_grp = m_postpone_rescmdgrp_list[ 0 ];
		m_postpone_rescmdgrp_list.RemoveAt( 0 );

		//通常時の結果発動通知処理を使用
		m_rescmdgrp_list.Add( tmp_res_cmd_grp );
		return popActionDirect();
	}
	#endregion

	#region メソッド(演出対象取得用)
	//結果拡張コマンド取得
	protected ScriptorVariableResultCmd getScriptorVaribleResultCmd( ref int val_idx , ScriptorBase scriptor, BATTLE5_RESULT_CMD target_resultcmd, int target_idx, int target_role_idx )
	{
		// val_idx starts at -1. Commands that are neither child nor grandson skip the scan and
		// return null with -1.
		val_idx = -1;

		ScriptorVariableResultCmd res_val = null;

		if( battle.BattleDefs.isResultCmdGroupChild( target_resultcmd ) || battle.BattleDefs.isResultCmdGroupGrandson( target_resultcmd ) )
		{
			int cur_idx = 0;
			
			// Scans resultcmd0, 1, 2 and so on until a name is missing, counting only commands
			// that match. Example: slots DMG(role 0), HEAL, DMG(role 1) with target DMG, index 1
			// and role -1 skip HEAL and return slot 2 with val_idx 2. If there is no nth match,
			// the result is null with val_idx at the first missing slot.
			for( int idx = 0;; idx++ )
			{
				val_idx = idx;

				res_val = scriptor.getValue<ScriptorVariableResultCmd>( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, idx ) );

				if( res_val == null )
				{
					break;
				}
				
				battle.ResultCmd res_cmd = res_val.getResultCmd();
				
				if( res_cmd.cmd != target_resultcmd )
				{
					continue;
				}
				
				switch( target_resultcmd )
				{
					case BATTLE5_RESULT_CMD.DMG:
					case BATTLE5_RESULT_CMD.HEAL:
					case BATTLE5_RESULT_CMD.BUFF:	
					case BATTLE5_RESULT_CMD.DEBUFF_FAILED:					
					case BATTLE5_RESULT_CMD.BUFF_RELEASE:
					case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:					
					case BATTLE5_RESULT_CMD.SKILL_REVIVE:				
						// This continue is inside a switch within the for loop, so it moves on to
						// the next slot without counting it. Role filtering applies only to the
						// commands listed above.
						if( target_role_idx != -1 && res_cmd.args[ 1 ] != target_role_idx )
						{
						continue;
						}
						break;
				}

				if( cur_idx == target_idx )
				{
					break;
				}
				
				cur_idx++;
			}
		}

		return res_val;
	}

	//結果拡張コマンド実行-派生(子以外があれば実行する)
	protected void execResultCmdGrandson( battle.ResultCmd res_cmd_parent, battle.ResultCmd res_cmd )
	{
		// Follow-up commands. Most of them update panels directly with no script. Only
		// BUFF_EFFECT_COUNT builds a direction and reports through cbActionDirectEnd. Commands not
		// listed are ignored.
		if( res_cmd == null )
		{
			return;
		}

		switch( res_cmd.cmd )
	       	{
			case BATTLE5_RESULT_CMD.HP:
			{
				// HP uses the layout [0] member, [1] max, [2] current, [3] reason. BATTLE_PARAM
				// puts current before max, so the two must not be mixed up.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int max_hp		= res_cmd.args[ 1 ];
				int cur_hp		= res_cmd.args[ 2 ];
				BATTLE_HP_REASON reason = (BATTLE_HP_REASON)res_cmd.args[ 3 ];
				
				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );

					//バトルパラメータスロット(ステータス確認時・演出スキップ時対応のため1戦目から更新)
					arthur_panel.setHP( cur_hp, max_hp );

					if( arthur_panel.parampanel != null )
					{
						// Only the HP maximum changes. The panel's current attack, int and mind
						// battle values are passed back unchanged.
						arthur_panel.parampanel.setBattleParam( max_hp, arthur_panel.parampanel.atk_param.battle_p, arthur_panel.parampanel.int_param.battle_p, arthur_panel.parampanel.mnd_param.battle_p );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );

					switch( reason )
					{					
						case BATTLE_HP_REASON.PARTS_DAMAGE:
							//パーツ破壊(ここでゲージを減らす必要がないのでここで回復＋０でゲージ枠の減衰確定)
							enemy.setDamage( 0, cur_hp, ATTR.NULL, 0, false );
							break;
						
						default:
							enemy.setHP( cur_hp, max_hp );
							break;
					}
				}
			}
			break;	
			
			//基礎情報更新
			case BATTLE5_RESULT_CMD.BASE_PARAM:
			{
				// BASE_PARAM sets both current and max HP from args[1]. args[2] to args[4] go to
				// both the base and the battle parameter rows.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int cur_hp = res_cmd.args[ 1 ];
				
				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
					
					//バトルパラメータスロット(ステータス確認時・演出スキップ時対応のため1戦目から更新)					
					arthur_panel.setHP( cur_hp, cur_hp );
					
					if( arthur_panel.parampanel != null )
					{
						arthur_panel.parampanel.setBaseParam( cur_hp, res_cmd.args[ 2 ], res_cmd.args[ 3 ], res_cmd.args[ 4 ] );
						arthur_panel.parampanel.setBattleParam( cur_hp, res_cmd.args[ 2 ], res_cmd.args[ 3 ], res_cmd.args[ 4 ] );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					if( enemy.hpset != null )
					{
						enemy.hpset.setHP( cur_hp, cur_hp );
					}					
				}
			}
			break;	
			
			//戦闘情報更新
			case BATTLE5_RESULT_CMD.BATTLE_PARAM:
			{
				// BATTLE_PARAM layout: [1] current, [2] max, [3] to [5] the other battle
				// parameters shown on party panels. Enemies only update their HP gauge, and only
				// when it exists.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int cur_hp = res_cmd.args[ 1 ];
				int max_hp = res_cmd.args[ 2 ];

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
					
					//バトルパラメータスロット(ステータス確認時・演出スキップ時対応のため1戦目から更新)					
					arthur_panel.setHP( cur_hp, max_hp );
					
					if( arthur_panel.parampanel != null )
					{
						arthur_panel.parampanel.setBattleParam( max_hp, res_cmd.args[ 3 ], res_cmd.args[ 4 ], res_cmd.args[ 5 ] );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					if( enemy.hpset != null )
					{
						enemy.hpset.setHP( cur_hp, max_hp );
					}
				}
			}
			break;	

			//属性変更
			case BATTLE5_RESULT_CMD.REWRITE:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				ATTR attr = (ATTR)res_cmd.args[ 1 ];

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
					
					// Party attributes update immediately. The enemy update below is wrapped in a
					// getNotifyInitialize callback.
					arthur_panel.updateAttr( attr );
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getNotifyInitialize( () =>
						{
							ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
							
							if( enemy != null )
							{					
								enemy.updateAttr( attr );						
							}
						}
					);
				}
			}
			break;	
			
			//カウント
			case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				BATTLE_BUFF battle_buff = (BATTLE_BUFF)res_cmd.args[ 1 ];
				int cnt = (int)res_cmd.args[ 2 ];
				
				// The count is recorded under role index 0, because this command carries no role
				// index.
				m_skilldirection.addTarget( res_cmd.cmd, 0, member_type );
				
				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					// The panel builds the count script. The script gets resultcmd0 (this command)
					// and resultcmd1 (the parent), and only setEndFunc is called; unlike the buff
					// paths it is not started here.
					script = arthur_panel.directBuffEffectCount( battle_buff, cnt );

					if( script != null )
					{					
						switch( battle_buff )
						{
						    case BATTLE_BUFF.ATTACK_BARRIER:
								//加算されたダメージ
								int damage = 0;
								if( res_cmd_parent != null )
								{
									switch( res_cmd_parent.cmd )
									{
										case BATTLE5_RESULT_CMD.DMG:
										// A parent DMG keeps its damage in args[2], the same
										// layout execResultCmdChild reads. Any other parent, or no
										// parent, reports 0.
										damage = res_cmd_parent.args[ 2 ];
										break;
									}
								}								
						    	script.setValue( DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableInt( damage ) );
						    	break;
						}
						
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd ) );
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 1 ), new ScriptorVariableResultCmd( res_cmd_parent ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						// When the panel has no script, completion is reported immediately so the
						// flow is not left waiting.
						cbActionDirectEnd( null );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directBuffEffectCount( battle_buff, cnt );

					if( script != null )
					{					
						switch( battle_buff )
						{
						    case BATTLE_BUFF.ATTACK_BARRIER:
								//加算されたダメージ
								int damage = 0;
								if( res_cmd_parent != null )
								{
									switch( res_cmd_parent.cmd )
									{
									     case BATTLE5_RESULT_CMD.DMG:
										damage = res_cmd_parent.args[ 2 ];
										break;
						            }
								}								
						        script.setValue( DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableInt( damage ) );
						    	break;

					     }
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd ) );
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 1 ), new ScriptorVariableResultCmd( res_cmd_parent ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
			}						
			break;
			
			//バフ消失
			case BATTLE5_RESULT_CMD.BUFF_LOST:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				BATTLE_BUFF battle_buff = (BATTLE_BUFF)res_cmd.args[ 1 ];
				int param_flags = (int)res_cmd.args[ 2 ];
				int attr_flags = (int)res_cmd.args[ 3 ];
				
				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
					// Clearing passes four -1 parameters and false, against the true that
					// applyBuff passes when granting a buff.
					arthur_panel.setBuff( battle_buff, param_flags , attr_flags, new int[]{  -1, -1, -1, -1}, false );
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					enemy.setBuff( battle_buff, param_flags , attr_flags, new int[]{  -1, -1, -1, -1}, false );
				}
			}
			break;
		}
	}

	//結果拡張コマンド(子)実行-派生
	protected void execResultCmdGrandson( battle.ResultCmd res_cmd_parent, List<battle.ResultCmd> res_cmd_list )
	{
		// Runs each follow-up command in list order against the same parent. A null list does
		// nothing.
		if( res_cmd_list == null )
		{
			return;
		}

		for( int i = 0; i < res_cmd_list.Count; i++ )
		{
			execResultCmdGrandson( res_cmd_parent, res_cmd_list[ i ] );
		}
	}

	//結果拡張コマンド(親)実行-派生
	protected void execResultCmdChild( battle.ResultCmd res_cmd, List<battle.ResultCmd> res_cmd_child_list )
	{
		// Parent commands. Each case records its target in m_skilldirection, asks the target panel
		// for a script, fills its values and lists it. When the panel has no script, completion is
		// reported at once. DMG, HEAL, SKILL_REVIVE and the break commands run their follow-ups
		// immediately; BUFF and BUFF_RELEASE wait for the ApplyBuff signal.
		if( res_cmd == null )
		{
			return;
		}

		switch( res_cmd.cmd )
		{
			//ダメージ
			case BATTLE5_RESULT_CMD.DMG:
			{
				// DMG layout: [0] member, [1] role index, [2] damage, [3] current HP, [5]
				// attribute, [6] attribute rate, [7] critical (non-zero means critical). args[4]
				// is not read here.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int role_idx = res_cmd.args[ 1 ];
				int damage = res_cmd.args[ 2 ];
				int cur_hp = res_cmd.args[ 3 ];
				ATTR attr = (ATTR)res_cmd.args[ 5 ];
				int attr_rate = res_cmd.args[ 6 ];
				bool is_critical = ( res_cmd.args[ 7 ] == 0 ) ? false : true;
					
				// Reads the role's ninth parameter as the role target value, or -1 without role
				// data. role_idx is used as an index into roles as it stands.
				int target_role_target = m_skilldirection.role_csvdata == null ? -1 : m_skilldirection.role_csvdata.roles[ role_idx ].role_params[ 8 ];

				// The target is recorded before the script is built, so member_cnt already
				// includes this hit. The first hit on a member passes 1 to directDamage.
				m_skilldirection.addTarget( res_cmd.cmd, role_idx, member_type );

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					// The per-member hit count is passed only while the skill direction is valid.
					// Otherwise it is 0.
					script = arthur_panel.directDamage( damage, cur_hp, attr, attr_rate, is_critical, ( m_skilldirection.isValid() ) ? m_skilldirection.getTarget( res_cmd.cmd, role_idx ).member_cnt[ (int)member_type ] : 0, target_role_target );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						// is_play_hit_fx is 1 when the skill has recorded exactly one command/role
						// target or the batch flag is set (see judgePlayHitFx).
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directDamage( damage, cur_hp, attr, attr_rate, is_critical, ( m_skilldirection.isValid() ) ? m_skilldirection.getTarget( res_cmd.cmd, role_idx ).member_cnt[ (int)member_type ] : 0, target_role_target );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
				// Follow-ups run right after the damage script is registered, so HP gauges and
				// counts update while that script is still pending.
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			}
			break;

			//回復
			case BATTLE5_RESULT_CMD.HEAL:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int role_idx = res_cmd.args[ 1 ];
				int cur_hp = res_cmd.args[ 2 ];
				int max_hp = res_cmd.args[ 3 ];

				m_skilldirection.addTarget( res_cmd.cmd, role_idx, member_type );

				// Copying the batch flag lets judgePlayHitFx allow hit effects even when several
				// targets are recorded.
				m_skilldirection.is_play_hit_fx = m_is_play_hit_fx;//回復が1回のため演出一括フラグで処理

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					script = arthur_panel.directHeal( cur_hp, max_hp );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directHeal( cur_hp, max_hp );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
				
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			}
			break;

			//バフ付与
			case BATTLE5_RESULT_CMD.BUFF:
			{
				// BUFF layout: [0] member, [1] role, [2] buff, [3] kind, [4] param flags, [5]
				// attribute flags, [6] to [9] the four buff parameters.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int role_idx = res_cmd.args[ 1 ];
				BATTLE_BUFF battle_buff = (BATTLE_BUFF)res_cmd.args[ 2 ];
				BATTLE_BUFF_KIND buff_kind = (BATTLE_BUFF_KIND)res_cmd.args[ 3 ];
				int param_flags = (int)res_cmd.args[ 4 ];
				int attr_flags = (int)res_cmd.args[ 5 ];
				int buff_param1 = (int)res_cmd.args[ 6 ];
				int buff_param2 = (int)res_cmd.args[ 7 ];
				int buff_param3 = (int)res_cmd.args[ 8 ];
				int buff_param4 = (int)res_cmd.args[ 9 ];
				
				bool is_disp_msg = false;
				string target_name	= string.Empty;

				m_skilldirection.addTarget( res_cmd.cmd, role_idx, member_type ); 
				m_skilldirection.is_play_hit_fx = m_is_play_hit_fx; //バフが1回なので演出一括フラグで処理

				// The check runs after addTarget has counted this hit, so for all-target roles
				// only the first hit (cnt 1) shows the message and later ones (cnt 2 and up) do
				// not.
				is_disp_msg = m_skilldirection.judgeDispMsg( res_cmd.cmd, role_idx );
				
				if( is_disp_msg )
				{
					// role_csvdata is only dereferenced when is_disp_msg is true, which
					// judgeDispMsg allows only while the skill direction is valid.
					target_name = getSkillTargetName( m_skilldirection.tgt, m_skilldirection.role_csvdata.roles[ role_idx ].role_target, m_skilldirection.member_type, member_type );
				}
				
				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					script = arthur_panel.directBuff( is_disp_msg, target_name, battle_buff, buff_kind, false );

					if( script != null )
					{					
						// The buff state is applied when the script raises "ApplyBuff", not up
						// front. This script is started here, unlike the damage one.
						script.AddSignalFunc( "ApplyBuff", notifySignalApplyBuff );
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );						
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						setBuffMsgValue( ref script, battle_buff, buff_kind, param_flags, attr_flags, buff_param1, buff_param2, buff_param3, buff_param4 );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
						// Without a script, the buff and its follow-ups are applied at once before
						// completion is reported, so the state change is never skipped.
						applyBuff( res_cmd,res_cmd_child_list );						
						cbActionDirectEnd(null);
					}					
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{	
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directBuff( is_disp_msg, target_name, battle_buff, buff_kind, false );

					if( script != null )
					{					
						script.AddSignalFunc( "ApplyBuff", notifySignalApplyBuff );
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						setBuffMsgValue( ref script, battle_buff, buff_kind, param_flags, attr_flags, buff_param1, buff_param2, buff_param3, buff_param4 );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
						applyBuff( res_cmd,res_cmd_child_list );						
						cbActionDirectEnd(null);
					}
				}				
			}
			break;

			//バフ付与失敗
			case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
			{
				// A failed debuff uses the buff direction with kind NULL and the failure flag
				// true. It has no ApplyBuff signal because there is no state to apply.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int role_idx = res_cmd.args[ 1 ];
				BATTLE_BUFF battle_buff = (BATTLE_BUFF)res_cmd.args[ 2 ];

				bool is_disp_msg = false;
				string target_name	= string.Empty;
				
				m_skilldirection.addTarget( res_cmd.cmd, role_idx, member_type );

				is_disp_msg = m_skilldirection.judgeDispMsg( res_cmd.cmd, role_idx );
				
				if( is_disp_msg )
				{
					target_name = getSkillTargetName( m_skilldirection.tgt, m_skilldirection.role_csvdata.roles[ role_idx ].role_target, m_skilldirection.member_type, member_type );
				}

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					script = arthur_panel.directBuff( is_disp_msg, target_name, battle_buff, BATTLE_BUFF_KIND.NULL, true );

					if( script != null )
					{
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
                    		cbActionDirectEnd( null );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directBuff( is_disp_msg, target_name, battle_buff, BATTLE_BUFF_KIND.NULL, true );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
                    		cbActionDirectEnd( null );
					}
				}				
			}
			break;
						
			//バフ解除
			case BATTLE5_RESULT_CMD.BUFF_RELEASE:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int role_idx = res_cmd.args[ 1 ];
				// Release layout: [2] buff flags, [3] debuff flags, both given to
				// setBuffReleaseMsgValue to build the text.
				int buff_flags = res_cmd.args[ 2 ];
				int debuff_flags = res_cmd.args[ 3 ];
				
				bool is_disp_msg = false;
				string target_name	= string.Empty;
				
				m_skilldirection.addTarget( res_cmd.cmd, role_idx, member_type );

				is_disp_msg = m_skilldirection.judgeDispMsg( res_cmd.cmd, role_idx );
				
				if( is_disp_msg )
				{
					target_name = getSkillTargetName( m_skilldirection.tgt, m_skilldirection.role_csvdata.roles[ role_idx ].role_target, m_skilldirection.member_type, member_type );
				}

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					// The ApplyBuff signal on this script runs applyBuff, which for BUFF_RELEASE
					// only executes the follow-up commands.
					script = arthur_panel.directBuffRelease( is_disp_msg, target_name, false );

					if( script != null )
					{					
						script.AddSignalFunc( "ApplyBuff", notifySignalApplyBuff );
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						setBuffReleaseMsgValue( ref script, buff_flags, debuff_flags );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
						applyBuff( res_cmd,res_cmd_child_list );						
						cbActionDirectEnd(null);
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directBuffRelease( is_disp_msg, target_name, false );

					if( script != null )
					{					
						script.AddSignalFunc( "ApplyBuff", notifySignalApplyBuff );
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						setBuffReleaseMsgValue( ref script, buff_flags, debuff_flags );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
						applyBuff( res_cmd,res_cmd_child_list );						
						cbActionDirectEnd(null);
					}
				}				
			}
			break;

			//バフ解除失敗
			case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
			{
				// A failed release calls directBuffRelease with the failure flag true and
				// registers no ApplyBuff signal.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int role_idx = res_cmd.args[ 1 ];

				bool is_disp_msg = false;
				string target_name	= string.Empty;
				
				m_skilldirection.addTarget( res_cmd.cmd, role_idx, member_type );

				is_disp_msg = m_skilldirection.judgeDispMsg( res_cmd.cmd, role_idx );
				
				if( is_disp_msg )
				{
					target_name = getSkillTargetName( m_skilldirection.tgt, m_skilldirection.role_csvdata.roles[ role_idx ].role_target, m_skilldirection.member_type, member_type );
				}

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					script = arthur_panel.directBuffRelease( is_disp_msg, target_name, true );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
                    		cbActionDirectEnd( null );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directBuffRelease( is_disp_msg, target_name, true );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.start( false, cbActionDirectEnd );
					}
					else
					{
                    		cbActionDirectEnd( null );
					}
				}				
			}
			break;

			//復活
			case BATTLE5_RESULT_CMD.SKILL_REVIVE:
			{
				// Revive reads current HP from args[2] and max from args[3]. It does not call
				// addTarget, so skill target counts stay unchanged.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				int cur_hp = res_cmd.args[ 2 ];
				int max_hp = res_cmd.args[ 3 ];

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					//パーティー
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					Scriptor script = null;
				       
					script = arthur_panel.directRevive( cur_hp, max_hp );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					//エネミー
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					Scriptor script = null;
				       
					script = enemy.directRevive( cur_hp, max_hp );

					if( script != null )
					{					
						script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
						script.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.isValid() ) ? m_skilldirection.role_csvdata.id : -1 ) );
						script.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( ( m_skilldirection.judgePlayHitFx() ) ? 1 : 0 ) );
						m_direct_list.Add( script );
						script.setEndFunc( cbActionDirectEnd );
					}
					else
					{
						cbActionDirectEnd( null );
					}
				}
				
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			}
			break;

			//バフ設定
			case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
			{
				// Passive buffs have no direction. State is applied and completion reported in the
				// same call.
				applyBuff( res_cmd,res_cmd_child_list );
				
				cbActionDirectEnd(null);
			}
			break;

			//パーツ破壊・エネミー破壊
			case BATTLE5_RESULT_CMD.PARTS_BREAK:
			case BATTLE5_RESULT_CMD.ENEMY_BREAK:
			{
				// The break commands are handled only on the enemy side, through EnemySet.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				
				ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );

				Scriptor script = null;
				
				battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( member_type );
				
				List<battle.DropData> drop_data_list = member_data.enemy.drop_data_list;
				
				//カード/アイテムのドロップからIDが最大のものを直接表示させる
				proto.RewardInfo tmp_drop_data = null;
				
				// Picks the drop with the highest reward_typeid among card and item drops. Equal
				// ids keep the earlier entry. Example: [type 6 id 300, type 13 id 500, type 4 id
				// 900] gives id 500, because type 4 is skipped.
				for( int idx = 0; idx < drop_data_list.Count ; idx++ )
				{
					proto.RewardInfo info = drop_data_list[ idx ].reward_info;
				
					//カード(6)・アイテム(13)以外は対象外
					if( info.type != 6 &&
					    info.type != 13 )
					{
						continue;
					}
					
					if( tmp_drop_data == null )
					{
						tmp_drop_data = info;
						continue;
					}
					else if( info.reward_typeid > tmp_drop_data.reward_typeid )
					{
						tmp_drop_data = info;
						continue;
					}
				}
				
				// Every other drop is marked is_direct, so only the chosen one stays unmarked for
				// this break direction.
				for( int idx = 0; idx < drop_data_list.Count ; idx++ )
				{
					if( drop_data_list[ idx ].reward_info == tmp_drop_data )
					{
						continue;
					}
					
					if( drop_data_list[ idx ].is_direct )
					{
						continue;
					}
			
					drop_data_list[ idx ].is_direct = true;
				}				

				
				if( tmp_drop_data != null )
				{
					script = enemy.directBreak( tmp_drop_data.reward_typeid, tmp_drop_data.type, tmp_drop_data.num );
				}
				else
				{
					// With no card or item drop, zeros are passed so the break script still plays.
					script = enemy.directBreak( 0, 0, 0 );
				}
				
				if( script != null )
				{
					script.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT, 0 ), new ScriptorVariableResultCmd( res_cmd, res_cmd_child_list ) );
					m_direct_list.Add( script );
					script.setEndFunc( cbActionDirectEnd );
				}
				else
				{
					cbActionDirectEnd( null );
				}
				
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			}
			break;
		}
	}

	//結果拡張コマンド(親)実行-派生
	protected void execResultCmdChild( battle.ResultCmdGroup res_cmd_grp )
	{
		// Group entry point. SKILL and CARD_SKILL groups are split(1) and each piece is handled
		// recursively. Any other group treats its front as the parent and the rest as its
		// follow-ups.
		if( res_cmd_grp == null )
		{
			return;
		}

		switch( res_cmd_grp.front.cmd )
		{
			case BATTLE5_RESULT_CMD.SKILL:
			{
				List<battle.ResultCmdGroup> grps = res_cmd_grp.split( 1 );
				
				for( int idx = 0; idx < grps.Count; idx++ )
				{
					execResultCmdChild( grps[ idx ] );
				}
			}
			break;

			case BATTLE5_RESULT_CMD.CARD_SKILL:
			{
				List<battle.ResultCmdGroup> grps = res_cmd_grp.split( 1 );
				
				for( int idx = 0; idx < grps.Count; idx++ )
				{
					execResultCmdChild( grps[ idx ] );
				}
			}
			break;

			default:
			{
				battle.ResultCmd front_res_cmd = res_cmd_grp.front;
	                    
				List<battle.ResultCmd> res_cmd_child_list = new List<battle.ResultCmd>();

				// Starts at index 1 so the front command is not also treated as its own follow-up.
				for( int i = 1; i < res_cmd_grp.res_cmd_list.Count; i++ )
				{
					res_cmd_child_list.Add( res_cmd_grp.res_cmd_list[ i ] );
				}

				execResultCmdChild( front_res_cmd, res_cmd_child_list );	
			}
			break;
		}
	}
	#endregion

	#region メソッド(演出実行用)
	//演出ターゲットに対してバフ適用
	protected void applyBuff( battle.ResultCmd res_cmd, List<battle.ResultCmd> res_cmd_child_list )
	{
		// Applies buff state to the target panel and then runs the follow-ups. BUFF and
		// PASSIVE_BUFF read the same argument layout. BUFF_RELEASE changes no state here.
		if( res_cmd == null )
		{
			return;
		}

		switch( res_cmd.cmd )
		{
			case BATTLE5_RESULT_CMD.BUFF:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				BATTLE_BUFF battle_buff = (BATTLE_BUFF)res_cmd.args[ 2 ];//バフ種別
				int param_flags = (int)res_cmd.args[ 4 ];//対象フラグ
				int attr_flags = (int)res_cmd.args[ 5 ];//発動属性フラグ(攻撃属性)
				int buff_param1 = (int)res_cmd.args[ 6 ];
				int buff_param2 = (int)res_cmd.args[ 7 ];
				int buff_param3 = (int)res_cmd.args[ 8 ];
				int buff_param4 = (int)res_cmd.args[ 9 ];
				
				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					// true marks a grant, against the false used by BUFF_LOST when clearing.
					arthur_panel.setBuff( battle_buff, param_flags , attr_flags, new int[]{ buff_param1, buff_param2, buff_param3, buff_param4 }, true );
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					enemy.setBuff( battle_buff, param_flags , attr_flags, new int[]{ buff_param1, buff_param2, buff_param3, buff_param4 }, true );
				}
				
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			}
			break;

			case BATTLE5_RESULT_CMD.BUFF_RELEASE:
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			break;

			case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[ 0 ];
				BATTLE_BUFF battle_buff = (BATTLE_BUFF)res_cmd.args[ 2 ];
				int param_flags = (int)res_cmd.args[ 4 ];
				int attr_flags = (int)res_cmd.args[ 5 ];
				int buff_param1 = (int)res_cmd.args[ 6 ];
				int buff_param2 = (int)res_cmd.args[ 7 ];
				int buff_param3 = (int)res_cmd.args[ 8 ];
				int buff_param4 = (int)res_cmd.args[ 9 ];

				if( battle.BattleDefs.isUserMember( member_type ) )
				{
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );
				
					// Passive buffs go to setPassiveBuff, not setBuff, with the same argument
					// order.
					arthur_panel.setPassiveBuff( battle_buff, param_flags , attr_flags, new int[]{ buff_param1, buff_param2, buff_param3, buff_param4 }, true );
				}
				else if( battle.BattleDefs.isEnemyMember( member_type ) )
				{
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( member_type );
					
					enemy.setPassiveBuff( battle_buff, param_flags , attr_flags, new int[]{ buff_param1, buff_param2, buff_param3, buff_param4 }, true );
				}
				
				execResultCmdGrandson( res_cmd, res_cmd_child_list );
			}
			break;
		}
	}
	#endregion

	#region メソッド(文言取得用)
	//システムメッセージ文言取得
	protected string getSysMsg( SYSMSG_TYPE type, int id, params object[] args )
	{
		// Table 112, sub-table 100 plus the type value. For example, BUFF (2) formats id from
		// sub-table 102 with args.
		return StrTable.format( 112, 100 + (int)type, id, args );
	}
	
	//ターゲット文言取得
	protected virtual string getTargetName( BATTLE5_MEMBER_TYPE member_type )
	{
		// Only user or enemy members have names. Anything else, or missing member data, yields
		// null.
		if( battle.BattleDefs.isUserMember( member_type ) || battle.BattleDefs.isEnemyMember( member_type ) )
		{
			battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( member_type );

			return member_data == null ? null : member_data.name;
		}
		return null;
	}

	//スキルのターゲット文言取得
	protected virtual string getSkillTargetName( SKILL_TARGET target, BATTLE5_MEMBER_TYPE target_member_type )
	{
		// Group targets use fixed strings from table 112. Single targets use the target member's
		// name. Unlisted targets return null.
		switch( target )
		{
			case SKILL_TARGET.USER_ALL:		
				return StrTable.getString( 112, 0, 100 );

			case SKILL_TARGET.ENEMY_ALL:
			case SKILL_TARGET.DEAD_ENEMY_ALL:
				return StrTable.getString( 112, 0, 101 );

			case SKILL_TARGET.ALL:		
				return StrTable.getString( 112, 0, 102 );

			case SKILL_TARGET.SELF:
			case SKILL_TARGET.USER_ONE:
			case SKILL_TARGET.ENEMY_ONE:
			case SKILL_TARGET.DEAD_ENEMY_ONE:
				return getTargetName( target_member_type );
		}
		
		return null;
	}

	//役職のターゲットの文言取得
	protected virtual string getSkillTargetName( SKILL_TARGET target, SKILL_ROLE_TARGET role_target, BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE target_member_type )
	{
		// FRIEND_ALL and ENEMY_ALL use the fixed group strings. SELF names member_type, which
		// callers pass as the skill user. SELECT falls back to the skill's own target rule for
		// target_member_type.
		switch( role_target )
		{
			case SKILL_ROLE_TARGET.FRIEND_ALL:			
				return StrTable.getString( 112, 0, 100 );
		
			case SKILL_ROLE_TARGET.ENEMY_ALL:			
				return StrTable.getString( 112, 0, 101 );
		
			case SKILL_ROLE_TARGET.SELF:				
				return getTargetName( member_type );
		
			case SKILL_ROLE_TARGET.SELECT:				
				return getSkillTargetName( target, target_member_type );
		}
		
		return null;
	}

	//パラメータフラグ文言取得
	protected string getParamMsg( int flags )
	{
		if( flags == 0 )
		{
			return string.Empty;
		}

		string msg = string.Empty;
		//フラグ限界値
		for( int i = 0; i < 7; i++ )
		{
			// Only bits 0 to 6 are read. Higher bits are ignored. Names are joined with the
			// separator string, so flags 0b101 produce entry 0, separator, entry 2.
			if( ( 1 << i & flags ) != 0 )
			{
				if( msg != string.Empty )
				{
					//配列文言
					msg += StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 1 );
				}

				msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1001, i );
			}
		}

		return msg;
	}

	//属性フラグ文言取得
	protected string getAttrMsg( int flags )
	{
		if( flags == 0 )
		{
			return string.Empty;
		}

		string msg = string.Empty;

		for( int i = 0; i < Const.ATTR_BASE_MAX; i++ )
		{
			// Each set attribute bit below ATTR_BASE_MAX adds its name followed by a common suffix
			// string, with separators between entries.
			if( ( 1 << i & flags ) != 0 )
			{
				if( msg != string.Empty )
				{
					//配列文言
					msg += StrTable.getString( StrTable.MAIN_ID.BATTLE , 0 , 1 );  
				}
                                   
				msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1000, i ) + StrTable.getString( StrTable.MAIN_ID.COMMON, 1000, 100 );
			}
		}
                
		return msg;
	}

	//コストフラグ文言取得
	protected string getCostMsg( int flags )
	{
		if( flags == 0 )
		{
			return string.Empty;
		}
		
		string msg = string.Empty;
		
		// The lowest and highest set bits within 0 to BATTLE5_MEMBER_COST_MAX give min and max.
		// Flags with no bit in that range return empty.
		int min = -1;
		int max = -1;
		bool is_multi = false;
		
		for( int i = 0; i <= Const.BATTLE5_MEMBER_COST_MAX; i++ )
		{
			if( ( 1 << i & flags ) != 0 )
			{
				min = i;
				break;
			}
		}
		
		for( int i = Const.BATTLE5_MEMBER_COST_MAX; i >= 0; i-- )
		{
			if( ( 1 << i & flags ) != 0 )
			{
				max = i;
				break;
			}
		}
		
		if( min == -1 || max == -1 )
		{
			return string.Empty;
		}
		
		// min equal to max means a single cost, formatted with string 110.
		if( min == max )
		{
			//単一文言				
			msg += StrTable.format( StrTable.MAIN_ID.BATTLE, 0, 110, min );;
		}
		else
		{
	   	    //複数文言							
			is_multi = true;
			// A fully contiguous range uses the range string. 0b1110 gives min 1 and max 3 with
			// every bit set, so "1 to 3" style text via 111. 0b1010 has bit 2 clear, so it falls
			// to the list form.
			for( int i = min; i <= max; i++ )
			{
				if( ( 1 << i & flags ) == 0 )
				{
					is_multi = false;
					break;
				}
			}
			
			if( is_multi )
			{
				//連続範囲文言
				msg += StrTable.format( StrTable.MAIN_ID.BATTLE, 0, 111, min, max );
				
			}
			else
			{
				// List form: each set cost between min and max is formatted with 110 and joined by
				// the separator.
				for( int i = min; i <= max; i++ )
				{
					if( ( 1 << i & flags ) != 0 )
					{
						if( msg != string.Empty )
						{
							//配列文言
							msg += StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 1 );
						}
						
						msg += StrTable.format( StrTable.MAIN_ID.BATTLE, 0, 110, i );;
					}
				}
			}
		}
		
		return msg;
	}

	//スキル種類フラグ文言取得
	protected string getSkillKindMsg( int flags )
	{
		if( flags == 0 )
		{
			return string.Empty;
		}

		string msg = string.Empty;
		
		for( int i = 0; i < 8; i++ )
		{
			// Only bits 0 to 7 are read. Each set bit adds its skill-kind name with separators.
			if( ( 1 << i & flags ) != 0 )
			{
				if( msg != string.Empty )
				{
					//配列文言					
					msg += StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 1 ); 
				}
				
				msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1002, i );
			}
		}

		return msg;
	}

	//バフ対象フラグ文言取得
	protected string getSkillRoleKindBuffMsg( int flags )
	{
		if( flags == 0 )
		{
			return string.Empty;
		}

		string msg = string.Empty;
				
		// When all 24 low bits are set, for example 0xFFFFFF, a single "all" string (id 100)
		// replaces the list. Otherwise every set bit among the 24 is listed.
		bool is_all = true;
		for( int i = 0; i < 24; i++ )
		{
			if( ( 1 << i & flags ) == 0 )
			{
				is_all = false;
				break;
			}
		}

		if( is_all )
		{
			msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1003,  100 );//すべての汎用文言			
		}
		else
		{
			for( int i = 0; i < 24; i++ )
			{
				if( ( 1 << i & flags ) != 0 )
				{
					if( msg != string.Empty )
					{
						//配列文言
						msg += StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 1 );
					}
					
					msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1003,  i );
				}
			}
		}		

		return msg;
	}

	//デバフ対象フラグ文言取得
	protected string getSkillRoleKindDebuffMsg( int flags )
	{
		if( flags == 0 )
		{
			return string.Empty;
		}

		string msg = string.Empty;
		
		bool is_all = true;
		// Same rule as the buff version but over 21 bits. Flags covering all of (1 << 21) - 1,
		// that is 2097151, collapse to the single "all" string.
		for( int i = 0; i < 21; i++ )
		{
			if( ( 1 << i & flags ) == 0 )
			{
				is_all = false;
				break;
			}
		}

		if( is_all )
		{
			msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1004, 100 );//すべての汎用文言
		}
		else
		{
			for( int i = 0; i < 21; i++ )
			{
				if( ( 1 << i & flags ) != 0 )
				{
					if( msg != string.Empty )
					{
						//配列文言
						msg += StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 1 );
					}
					
					msg += StrTable.getString( StrTable.MAIN_ID.COMMON, 1004, i );
				}
			}
		}		

		return msg;
	}
	#endregion

	#region メソッド(UI表示切替)
	//UIの表示非表示
	protected void showUI( bool is_show )
	{
		// Whole-UI visibility belongs to the extension. Without one, nothing changes.
		if( m_extend_direction != null )
		{
			m_extend_direction.showUI( is_show );
		}
	}

	//イン・アウト
	protected void inoutUI( bool is_in )
	{
		//コスト
		TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.inout( is_in );

		// The cost UI is always moved. Any further UI movement is left to the extension.
		if( m_extend_direction != null )
		{
			m_extend_direction.inoutUI( is_in );
		}
	}

	//ハンド表示切り替え
	protected void showHandSet( bool is_show )
	{
		// true shows the hand and false hides it.
		TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.setMode( ( is_show ) ? ui.battle.HandSet.MODE.SHOW : ui.battle.HandSet.MODE.HIDE );
	}
	
	//コンティニュー処理有効
	protected void openContinue()
	{
		// Does nothing without a continue window. An open pause window is closed first so the two
		// windows never show together, then the timer is set before opening.
		if( ui.cmn.CmnWindowContinue.Instance == null )
		{
			return;
		}
		
		if( ui.cmn.CmnWindowPause.Instance != null &&
		    ui.cmn.CmnWindowPause.Instance.isOpen )
		{
			ui.cmn.CmnWindowPause.Instance.Close();
		}
		
		ui.cmn.CmnWindowContinue.Instance.setTimer();
		ui.cmn.CmnWindowContinue.Instance.Open();				
	}
	
	//コンティニュー処理無効
	protected void closeContinue()
	{
		// Closes the window if it is open and hides its timer and wait info. It then clears
		// pending NORMAL popups so none stay on screen after continue ends.
		if( ui.cmn.CmnWindowContinue.Instance == null )
		{
			return;
		}
		
		if( ui.cmn.CmnWindowContinue.Instance.isOpen )
		{
			ui.cmn.CmnWindowContinue.Instance.Close();
		}
		
		ui.cmn.CmnWindowContinue.Instance.timerInOut( false );
		ui.cmn.CmnWindowContinue.Instance.waitinfoInOut( false );
		
		PopupUIMgr mgr = TSingleton<PopupUIMgr>.Instance;
		
		mgr.clear( PopupUIMgr.KIND.NORMAL );
	}
	#endregion

	#region メソッド(スキル演出)
	//スキル演出情報
	protected class SkillDirection
	{
		//自分側
		public BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;	//自分側パーティ情報
		//ターゲット
		public BATTLE5_MEMBER_TYPE tgt_member_type = BATTLE5_MEMBER_TYPE.NONE;	//ターゲット側パーティ情報

		//スキルCSV
		public SkillCsvData skill_csvdata = null;
		//役職CSV	
		public SkillRoleCsvData role_csvdata = null;		
		//スキル対象
		public SKILL_TARGET tgt = SKILL_TARGET.SELF;
		//ヒット演出有効
		public bool is_play_hit_fx = false;
		
		//ターゲットリスト
		public List<Target> target_list = new List<Target>();	//演出対象一覧

		//ターゲット
		public class Target
		{
			/// <summary>
			/// res_cmd and role_idx together form the lookup key used by getTarget.
			/// </summary>
			public BATTLE5_RESULT_CMD res_cmd;
			public int role_idx = -1;
			/// <summary>
			/// cnt counts every addTarget call for this key. member_cnt counts the same calls per
			/// member type value, so member types must stay below 11 to index it.
			/// </summary>
			public int cnt = -1;
			//キャラタイプ別カウント
			public int[] member_cnt		= new int[ 11 ];
		}
		
		//初期化
		public void initialize( BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE tgt_member_type, int skill_id, int role_id, SKILL_TARGET skill_tgt )
		{
			// Loads the skill and role data by id and resets the target list and hit-effect flag.
			// If either lookup returns null, isValid stays false and every other method becomes a
			// no-op.
			Dbg.LogBattle( "スキル演出情報初期化: "+member_type+" skill_id="+skill_id+" role_id="+role_id+" "+skill_tgt, false );
		
			this.member_type = member_type;
			this.tgt_member_type = tgt_member_type;
			
			skill_csvdata = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData( skill_id, false );
			role_csvdata = TSingleton<SkillDataContainer>.getInstance.getSkillRoleCsvData( role_id );
		
			tgt = skill_tgt;
			
			target_list.Clear();
			
			is_play_hit_fx = false;
		}
		
		//解放
		public void clear()
		{
			// Returns every field to its initial value, the same state a fresh instance has.
			member_type = BATTLE5_MEMBER_TYPE.NONE;
			tgt_member_type = BATTLE5_MEMBER_TYPE.NONE;
			
			skill_csvdata = null;
			role_csvdata = null;
		
			tgt = SKILL_TARGET.SELF;
			
			target_list.Clear();
			
			is_play_hit_fx = false;
		}

		//有効状態判定
		public bool isValid()
		{
			// Both CSV records are required. The target and message methods check this first.
			return ( skill_csvdata == null || role_csvdata == null ) ? false : true;
		}		

		//演出ターゲット追加
		public void addTarget( BATTLE5_RESULT_CMD res_cmd, int role_idx, BATTLE5_MEMBER_TYPE member_type )
		{
			// Ignored while invalid. Otherwise it finds or creates the entry for the command/role
			// pair and counts this hit. Two DMG hits on role 0 against two different enemies give
			// cnt 2 and member_cnt 1 for each enemy.
			if( !isValid() )
			{
				return;
			}
						
			Target target = getTarget( res_cmd, role_idx );
			
			if( target == null )
			{	
				target = new Target();
				target.res_cmd = res_cmd;
				target.role_idx = role_idx;
				target.cnt = 0;
				for( int i = 0; i < target.member_cnt.Length; i++ )
				{
					target.member_cnt[ i ] = 0;
				}
				target_list.Add( target );
			}
			
			target.cnt++;
			target.member_cnt[ (int)member_type ]++;
		}

		//演出ターゲット取得
		public Target getTarget( BATTLE5_RESULT_CMD res_cmd, int role_idx )
		{
			// Linear search in insertion order. It returns null when invalid or when the pair was
			// never added.
			if( !isValid() )
			{
				return null;
			}

			for( int i = 0; i < target_list.Count; i++ )
			{
				Target target = target_list[ i ];
				
				if( target.res_cmd == res_cmd &&
				    target.role_idx == role_idx )
				{
					return target;
				}
			}
			
			return null;
		}

		//非表示メッセージ判定
		public bool judgeDispMsg( BATTLE5_RESULT_CMD res_cmd, int role_idx )
		{
			// SELF roles always show the message. SELECT shows it for single-target skills and,
			// for all-target skills, only while cnt is at most 1. FRIEND_ALL and ENEMY_ALL follow
			// the same first-hit rule. Other role targets, or an invalid direction, return false.
			if( !isValid() )
			{
				return false;
			}
			
			SkillRoleCsvData.ROLE role_target = role_csvdata.roles[ role_idx ];
			
			switch( role_target.role_target )
			{
				case SKILL_ROLE_TARGET.SELF:		
					return true;
				
				case SKILL_ROLE_TARGET.SELECT:
					switch( skill_csvdata.target )
					{
						case SKILL_TARGET.SELF:
						case SKILL_TARGET.USER_ONE:
						case SKILL_TARGET.ENEMY_ONE:
						case SKILL_TARGET.DEAD_ENEMY_ONE:
							//個々のターゲットの名前が表示可能な位置は対象情報を表示する
							return true;
						
						case SKILL_TARGET.USER_ALL:
						case SKILL_TARGET.ENEMY_ALL:
						case SKILL_TARGET.DEAD_ENEMY_ALL:
						case SKILL_TARGET.ALL:
							Target target = getTarget( res_cmd, role_idx );
							
							if( target != null &&
							    target.cnt <= 1 )
							{
								//1回目のみメッセージを出す
								return true;
							}
							break;
					}
					break;
					
				case SKILL_ROLE_TARGET.FRIEND_ALL:
				case SKILL_ROLE_TARGET.ENEMY_ALL:
				{
					Target target = getTarget( res_cmd, role_idx );
					
					if( target != null &&
					    target.cnt <= 1 )
					{
						//1回目のみメッセージを出す
						return true;
					}
				}
					break;
			}
			
			return false;
		}

		//ヒットエフェクト再生判定
		public bool judgePlayHitFx()
		{
			if( !isValid() )
			{
				return false;
			}
			
			// Hit effects play when exactly one command/role entry has been recorded or the batch
			// flag is on, so multi-target skills show them only when flagged.
			return ( target_list.Count == 1 || is_play_hit_fx );
		}
	}
	#endregion
}
