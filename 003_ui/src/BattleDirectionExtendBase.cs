/*
 * Default handler for battle direction events. It stores the owning BattleDirectionBase and the
 * display mode, and every hook here is an empty virtual or returns null, so subclasses override
 * only the events their battle type reacts to. Subclass initialize overrides call this one first
 * and stop if it returns false.
 */
using UnityEngine;

/**
 *  @brief  components/battle
 */
public class BattleDirectionExtendBase
{

	//  --------------------------------------------------
    //  --------------------------------------------------
	//  変数
	protected BattleDirectionBase	m_parent;
	/// <summary>
	/// Set by the solo and team subclasses when a won battle is followed by another one in the same
	/// run. initialize clears it, and isNextBattle exposes it.
	/// </summary>
	protected bool					m_is_nextbattle;
	/// <summary>
	/// True until initialize overwrites it with the caller's mode. Subclasses branch on it; for
	/// example, the team handler only replays 3D model animations when it is false.
	/// </summary>
	protected bool					m_is_2d	= true;


	//  --------------------------------------------------
    //  --------------------------------------------------
	/**
	 *	@brief	初期化
	 *	@param	is_2d	演出モード
	 */
	public virtual bool initialize( BattleDirectionBase parent, bool is_2d )
	{
		m_parent			= parent;
		m_is_2d				= is_2d;
		m_is_nextbattle		= false;

		// Always succeeds here. Overrides return false only when this chain fails, so a false
		// result skips their own setup.
		return true;
	}

	/**
	 *	@brief	解放
	 */
	public virtual void release(){}


	//  --------------------------------------------------
    //  --------------------------------------------------
	/**
	 *  @brief  NPCイベント用のスクリプタ読み込み
	 */
	public virtual Scriptor loadNPCEventScriptor() { return null; }


	//  --------------------------------------------------
    //  --------------------------------------------------
	//  状態取得
	public bool isNextBattle()		{ return m_is_nextbattle; }


	//  --------------------------------------------------
    //  --------------------------------------------------
	//  コンティニューはい
	public virtual void onExecContinue(){}

	//  コンティニューいいえ
	public virtual void onCancelContinue(){}

	//  カードを選択説明
	public virtual void notifyCardPlay(){}

	//  カードを選択説明・制限時間切れ
	public virtual void notifyCardPlayAuto(){}

	//  バトル中の演出終了
	public virtual void cbNextBattleDirectEnd(){}

	//  開始演出終了
	public virtual void cbBattleStartDirectEnd(){}

	//  終了演出終了
	public virtual void cbBattleEndDirectEnd(){}

	//  アクション演出終了
	public virtual void cbActionDirectEnd(){}

	//  ターン開始
	public virtual void notifyTurnPhase( Scriptor scriptor ){}

	//  コマンド選択フェーズ
	public virtual void notifyUserPhase( Scriptor scriptor ){}

	//  戦闘開始
	public virtual void notifyActionStart( Scriptor scriptor ){}

	//  敵フェイズ
	public virtual void notifyEnemyPhase(){}

	//  切断時
	public virtual void notifyDisconnect(){}

	//  コンティニュー結果通知
	public virtual void notifyComebackResult(){}

	//  切断から復帰成功
	public virtual void notifyRoomComeback(){}

	//  切断から復帰失敗
	public virtual void notifyComebackFailed(){}

	//  他プレイヤー結果待ち開始
	public virtual void notifyOpenSynchroWait(){}

	//  他プレイヤー結果待ち終了
	public virtual void notifyCloseSynchroWait(){}

	//  戦闘開始
	public virtual void battleStart(){}

	//  開始演出終了
	public virtual void battleStartEnd(){}

	//  戦闘終了
	public virtual void battleEnd(){}

	//  カード選択開始
	public virtual void inputStart(){}

	//  カード選択終了
	public virtual void inputEnd(){}

	//  バトルUI表示設定
	public virtual void showUI( bool is_show ){}

	//  バトルUIイン・アウト設定
	public virtual void inoutUI( bool is_in ){}
}
