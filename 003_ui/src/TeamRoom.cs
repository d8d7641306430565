/*
 * Runs the team battle waiting room. Start loads the room placement, camera and map, then enters
 * the room. From there, battle-server callbacks for member entry, room deletion and countdown
 * start, cancel, finish and failure drive a small state machine through SetState. Members appear
 * on panels and as 3D models, and each model's appearance or removal is delayed by queuing a
 * ModelInOut entry that Update drains. When the queue drains, the host start button is refreshed
 * and Ready reports loading finished to the server. Exit closes all UI, disconnects and moves to
 * the create or search scene chosen by the play mode.
 */
using System.Collections.Generic;
using System;
using proto;
using UnityEngine;
using ui.battle;
using battle;
using chr;

public class TeamRoom : TSceneBaseBehaviourSingleton<TeamRoom>
{
	/// <summary>
	/// Pending show or hide of one seat's model, applied by UpdateMember once timter has passed;
	/// entries are queued 0.4 seconds ahead when an in or out effect has loaded.
	/// </summary>
	private class ModelInOut
	{
		public enum IN_OUT
		{
			In,
			Out,
		}

		public BATTLE5_MEMBER_TYPE member_type;
		public IN_OUT inout;
		public DateTime timter;
	}
	/// <summary>
	/// Pending model changes; while this list is non-empty Ready sends nothing to the server.
	/// </summary>
	List<ModelInOut> m_model_anim_list = new List<ModelInOut>();


	private enum STATE
	{
		None,		// 何もしていない状態。
		Enter,		// 部屋の設定を反映中。
		Exit,		// 終了した。
		Normal,		// 未準備。
		Wait,		// 準備中。
		Battle,		// 戦闘。
	};

	[SerializeField]
	private TeamRmInfoBelt	m_info_belt;

	[SerializeField]
	private TeamRmComment m_comment;

	[SerializeField]
	private TeamRmPartyInfo	m_party_info;

	[SerializeField]
	private TeamRmStartBtn	m_start_btn;

	[SerializeField]
	private TeamRmQuitBtn	m_quit_btn;

	[SerializeField]
	private TeamRmSetupBtn	m_setup_btn;

	/// <summary>
	/// Stays at the default None until Start has finished loading the field, which is what lets the
	/// load callbacks move to Enter.
	/// </summary>
	private STATE m_state;
	private bool  m_ready;
	/// <summary>
	/// Guards OnRoomDelete so the error dialog and exit happen only once, even when both a room
	/// deletion and a server close arrive.
	/// </summary>
	private bool  m_room_delete;

	private ui.cmn.CmnWindow02 m_confirmation_window = null;

	/// <summary>
	/// Destroys the lazily created confirmation window and releases the character and map loaders
	/// before the base cleanup runs.
	/// </summary>
	protected override void OnDestroy()
	{
		if (m_confirmation_window != null)
		{
			UnityEngine.Object.Destroy(m_confirmation_window.gameObject);
			m_confirmation_window = null;
		}

		if (TSingleton<ChrLoader>.getInstance != null)
		{
			TSingleton<ChrLoader>.getInstance.Release();
		}
		if (TSingleton<MapLoader>.getInstance != null)
		{
			TSingleton<MapLoader>.getInstance.Release();
		}

		base.OnDestroy();
	}

	protected override void registAddScenes()
	{
		m_addscene_list.Add(new AddScene("Party"));
		m_addscene_list.Add(new AddScene("GetItem"));
		m_addscene_list.Add(new AddScene("Chat"));
	}

	// 開始
	protected override void Start()
	{
		base.Start();

		m_start_btn.SetCountDown(false);

		m_comment.gameObject.SetActive(false);


		//指定したフィールドをロードして出だしの位置にセット
		gameObject.AddComponent<BattlePlacementManage>();
		gameObject.AddComponent<BattleFieldSetter>();

		// The field setter is read through its static instance right after being added; if none is
		// available the room cannot be shown, so the scene exits at once.
		BattleFieldSetter btl_field = BattleFieldSetter.instance;

		if (btl_field == null)
		{
			SetState(STATE.Exit);
			return;
		}

		btl_field.SettingPlacement("placement_room", (bool ret) =>
		{
			if (!ret)
			{
				SetState(STATE.Exit);
				return;
			}

			// The state is checked again inside each asynchronous callback so that a room deletion
			// or exit arriving during loading is not overridden by Enter.
			if (m_state == STATE.None)
			{
				btl_field.SettingCamera(BattleCameraManage.CAMERA_TYPE.Matching, 0.0f);
            
				btl_field.SettingMap(-1, () =>
				{
					if (m_state == STATE.None)
					{
						SetState(STATE.Enter);
					}
				});
			}
		});
	}

	protected override void Update()
	{
		base.Update();

		UpdateMember();
	}

	/// <summary>
	/// Back acts only in Enter and Normal, where it toggles the exit confirmation window; it is
	/// ignored while loading, exiting, counting down or in battle.
	/// </summary>
	public override void notifyBack()
	{
		if ((m_state == STATE.None) ||
			(m_state == STATE.Exit) ||
			(m_state == STATE.Wait) ||
			(m_state == STATE.Battle))
		{
			return;
		}
		if (IsOpenConfirmationWindow() == true)
		{
			CloseConfirmationWindow();
		}
		else
		{
			OpenConfirmationWindow();
		}
	}

	/// <summary>
	/// Runs only while the host setup button is shown. After the player confirms, it sends the
	/// reset request and closes the setup button; the party panel is closed later by
	/// OnRoomMatchingConditionReset when the server answers.
	/// </summary>
	public void OnSendRoomMatchingConditionReset()
	{
		if ((m_state == STATE.None) ||
			(m_state == STATE.Exit) ||
			(m_state == STATE.Wait) ||
			(m_state == STATE.Battle))
		{
			return;
		}
		if (m_setup_btn.is_open == false)
		{
			return;
		}

		TSingleton<DialogMgr>.getInstance.openTwoBtnDialog(
			StrTable.getString(200, 10, 11), 
			StrTable.getString(200, 10, 12), 
			StrTable.getString(100, 0, 0), StrTable.getString(100, 0, 10), () =>
		{
			TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendRoomMatchingConditionResetRequest();

			if (m_setup_btn.is_open)
			{
				m_setup_btn.Close();
			}
		});
	}
	/// <summary>
	/// Server reply to the reset request: closes the party info panel if it is shown.
	/// </summary>
	public void OnRoomMatchingConditionReset()
	{
		if (m_party_info.is_open)
		{
			m_party_info.Close();
		}
	}

	public void OnMembersEntry(RoomMemberInfo member_info)
	{
		if (m_state == STATE.None)
		{
			return;
		}
		if (m_state == STATE.Exit)
		{
			return;
		}

		SetupMember(member_info);
	}

	public void OnRoomDelete()
	{
		if (m_room_delete)
		{
			return;
		}

		m_room_delete = true;

		TSingleton<DialogMgr>.getInstance.openErrorDialog(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE,	10, 20), (GameObject obj) =>
		{
			TSingleton<DialogMgr>.getInstance.onErrorDialogClose(obj);

			SetState(STATE.Exit);
		});
	}

	/// <summary>
	/// A server close outside Exit is handled as a room deletion, showing the same error dialog
	/// before exiting.
	/// </summary>
	public void OnBattlesvClosed()
	{
		if (m_state == STATE.Exit)
		{
			return;
		}

		OnRoomDelete();
	}

	public void OnRoomCountdownStart(int count)
	{
		SetState(STATE.Wait);
	}

	public void OnRoomCountdownCancel()
	{
		m_start_btn.OnCancel();
		SetState(STATE.Normal);
	}

	public void OnRoomCountdownFinish()
	{
		SetState(STATE.Battle);
	}

	/// <summary>
	/// Unlike OnRoomDelete, this shows the server-supplied message and hides the dialog object
	/// directly before exiting.
	/// </summary>
	public void OnRoomCountdownFailed(int res_code, string res_str)
	{
		TSingleton<DialogMgr>.getInstance.openErrorDialog(res_str, (UnityEngine.GameObject obj) =>
		{
			obj.SetActive(false);

			SetState(STATE.Exit);
		});
	}

	#region Internal

	/// <summary>
	/// Closes each room panel that is currently open, then the chat.
	/// </summary>
	private void Close()
	{
		if (m_info_belt.is_open)
		{
			m_info_belt.Close();
		}

		if (m_comment.is_open)
		{
			m_comment.Close();
		}

		if (m_party_info.is_open)
		{
			m_party_info.Close();
		}

		if (m_start_btn.is_open)
		{
			m_start_btn.Close();
		}

		if (m_quit_btn.is_open)
		{
			m_quit_btn.Close();
		}

		if (m_setup_btn.is_open)
		{
			m_setup_btn.Close();
		}

		Chat.Instance.Close();
	}

	/// <summary>
	/// Applies the entry actions for the new state and only then stores it, so helpers called
	/// inside, such as HostDisplaySettings and SetupMember, still see the previous state. Asking
	/// for the current state again does nothing.
	/// </summary>
	private void SetState(STATE state)
	{
		if (m_state == state)
		{
			return;
		}

		switch (state)
		{
		case STATE.Enter:
			//チームの準備画面で使用するシーン演出とシーンを出す
			{
				HostDisplaySettings();

				m_info_belt.Open();

				m_quit_btn.Open();

				// The party info panel appears only for a password room. The setup button appears
				// only for the host, and only when the room type is not NORMAL or a password is
				// set.
				if (0 < TSingleton<TeamBtMgr>.getInstance.mp_password.Length)
				{
					m_party_info.Open();

					m_party_info.SetPassword(TSingleton<TeamBtMgr>.getInstance.mp_password);
				}
				if (0 < TSingleton<TeamBtMgr>.getInstance.mp_room_comment.Length)
				{
					m_comment.Open();
					m_comment.SetComment(TSingleton<TeamBtMgr>.getInstance.mp_room_comment);
				}

				if (TSingleton<BattlesvMgr>.getInstance.IsHostSelf() &&
					(m_setup_btn.is_open == false))
				{
					if ((TSingleton<TeamBtMgr>.getInstance.mp_room_type != TEAMBATTLE_ROOM_TYPE.NORMAL) ||
						(0 < TSingleton<TeamBtMgr>.getInstance.mp_password.Length))
					{
						m_setup_btn.Open();
					}
				}

				SetupMember();
			}
			break;

		case STATE.Exit:
			{
				Close();

				// The scene change waits for the disconnect callback; play modes other than
				// ROOM_CREATE and ROOM_ENTER change no scene.
				TSingleton<BattlesvMgr>.getInstance.Disconnect(true, () =>
				{
					switch (TSingleton<TeamBtMgr>.getInstance.mp_play_mode)
					{
					case TeamBtMgr.PLAY_MODE.ROOM_CREATE:
						TSingleton<scene.SimpleSceneMgr>.getInstance.pushNowAndChange((int)scene.SCENE_ID.SCENE_TEAM_START_MAKE);
						break;
            
					case TeamBtMgr.PLAY_MODE.ROOM_ENTER:
						TSingleton<scene.SimpleSceneMgr>.getInstance.pushNowAndChange((int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH);
						break;
					}
                
				});
			}
			break;

		case STATE.Normal:
			{
				if (m_quit_btn.is_open == false)
				{
					m_quit_btn.Open();
				}
			}
			break;

		// Entering Wait closes the exit confirmation window and the quit button, so the room
		// cannot be left during the countdown.
		case STATE.Wait:
			{
				//準備完了
				CloseConfirmationWindow();

				if (m_quit_btn.is_open)
				{
					m_quit_btn.Close();
				}
			}
			break;

		case STATE.Battle:
			{
				//チームバトル本番に移動
				TSingleton<TeamBtMgr>.getInstance.GoToBattleScene();
			}
			break;
		}

		m_state = state;
	}

	/// <summary>
	/// Only the host sees the start button, shown while the server manager reports the minimum
	/// member count and hidden otherwise.
	/// </summary>
	private void HostDisplaySettings()
	{
		if (m_state == STATE.Exit || TSingleton<BattlesvMgr>.getInstance.IsHostSelf() == false)
		{
			return;
		}

		if (TSingleton<BattlesvMgr>.getInstance.IsRoomMemberMinimum())
		{
			if (m_start_btn.is_open == false)
			{
				m_start_btn.Open();
			}
		}
		else
		{
			if (m_start_btn.is_open)
			{
				m_start_btn.Close();
			}
		}
	}

	/// <summary>
	/// Moves the local player's seat to the front so panel 0 shows the player. With the player on
	/// USER3, the seats become USER3, USER2, USER1, USER4. If the player type is not one of the
	/// four seats, the order stays unchanged.
	/// </summary>
	private void SetupMember()
	{
		BATTLE5_MEMBER_TYPE[] seats = {
		BATTLE5_MEMBER_TYPE.USER1,
		BATTLE5_MEMBER_TYPE.USER2,
		BATTLE5_MEMBER_TYPE.USER3,
		BATTLE5_MEMBER_TYPE.USER4,
	};
		BATTLE5_MEMBER_TYPE p = TSingleton<BattlesvMgr>.getInstance.mp_member_type_player;
		int i = 0;
		for (; i < 4; ++i)
		{
			if (seats[i] == p)
			{
				seats[i] = seats[0];
				seats[0] = p;
				break;
			}
		}

		// パネル情報をセットする
		// user
		for (int idx = 0, cnt = ArthurPanelSet.Instance.arthurpanels.Length; idx < cnt; ++idx)
		{
			// A seat without member info still gets a panel, filled as an empty MERCENARY entry.
			RoomMemberInfo info = TSingleton<BattlesvMgr>.getInstance.GetRoomMemberInfo(seats[idx]);

			if (info != null)
			{
				ArthurPanelSet.Instance.arthurpanels[idx].initialize(seats[idx], info);
			}
			else
			{
				ArthurPanelSet.Instance.arthurpanels[idx].initialize(
					seats[idx], ARTHUR_TYPE.MERCENARY, string.Empty, 0, 0, 0, 0, 0);
			}
		}
        
		// モデルのセット
		BATTLE5_MEMBER_TYPE user1 = BATTLE5_MEMBER_TYPE.USER1;
		// Walks every member type from USER1 up to, but not including, ENEMY1; types without
		// member info are skipped by the overload below.
		for (BATTLE5_MEMBER_TYPE type = user1, e = BATTLE5_MEMBER_TYPE.ENEMY1; type < e; ++type)
		{
			SetupMember(type);
		}
	}

	private void SetupMember( BATTLE5_MEMBER_TYPE user)
	{
		RoomMemberInfo info = TSingleton<BattlesvMgr>.getInstance.GetRoomMemberInfo(user);
		if (info == null)
		{
			return;
		}

		SetupMember(info);
	}

	/// <summary>
	/// Marks the member as present on its panel and opens chat for the local player. It then shows
	/// or removes the seat's model with an effect.
	/// </summary>
	private void SetupMember( RoomMemberInfo member_info )
	{
		if ( m_state == STATE.Exit )
		{
			return;
		}

		ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel( member_info.member_type );
		panel.RoomIn( member_info );

		if( member_info.is_player )
		{
			Chat.Instance.Open();
		}

		// A human member's model is loaded, hidden while the entry effect plays and queued to
		// appear 0.4 seconds later. If the load or the effect fails, nothing is queued.
		if( member_info.is_cpu == 0 )
		{
			//人の場合。
			//モデルを出現演出後に表示する
			BattleManageBase<BattleFieldSetter>.instance.SettingPlayer( member_info.member_type, (ARTHUR_TYPE)(member_info.arthur_type), member_info.costume_id, (bool res) =>
			{
				if(!res)
				{
					return;
				}

				//演出読み込み
				TSingleton<EffectMgr>.Instance.create3DAsync("ef_Btl_3D_MatchingIn", 
					BattleManageBase<BattleFieldSetter>.instance.GetPlayerPosition(member_info.member_type),
					Quaternion.identity ,null,  0.0f, (GameObject in_eff)=>
				{
					if (in_eff == null)
					{
						return;
					}

					BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(member_info.member_type);
					info.chara_model.model.gameObject.SetActive(false);

					ModelInOut param = new ModelInOut();
					param.member_type = member_info.member_type;
					param.inout = ModelInOut.IN_OUT.In;
					param.timter = System.DateTime.Now.AddSeconds(0.4f);
					m_model_anim_list.Add(param);
				});
			} );
		}
		else
		{
			//CPUの場合。
			//モデルを消す
			BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(member_info.member_type);
			if (info != null)
			{
				//演出読み込み
				TSingleton<EffectMgr>.Instance.create3DAsync("ef_Btl_3D_MatchingOut", 
					BattleManageBase<BattleFieldSetter>.instance.GetPlayerPosition(member_info.member_type),
					Quaternion.identity, null, 0.0f, (GameObject out_eff) =>
				{
					if (out_eff != null)
					{
						ModelInOut param = new ModelInOut();
						param.member_type = member_info.member_type;
						param.inout = ModelInOut.IN_OUT.Out;
						param.timter = System.DateTime.Now.AddSeconds(0.4f);
						m_model_anim_list.Add(param);
					}
					else
					{
						BattleFieldSetter.instance.DeleteModel(member_info.member_type);
					}
				});
			}
		}
	}

	/// <summary>
	/// Walks the queue backwards so that RemoveAt does not skip entries; entries whose time has not
	/// come stay for a later frame. After any pass over a non-empty queue it refreshes the start
	/// button and calls Ready.
	/// </summary>
	private void UpdateMember()
	{
		if (0 < m_model_anim_list.Count)
		{
			System.DateTime now = System.DateTime.Now;
			for (int i = m_model_anim_list.Count - 1; 0 <= i; --i)
			{
				if (now < m_model_anim_list[i].timter)
				{
					continue;
				}
                
				BATTLE5_MEMBER_TYPE type = m_model_anim_list[i].member_type;

				switch (m_model_anim_list[i].inout)
				{
				case ModelInOut.IN_OUT.In:
					BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(type);
					info.chara_model.model.gameObject.SetActive(true);
					info.control.playWaitAnimation(true);
					break;
				case ModelInOut.IN_OUT.Out:
					BattleManageBase<BattleFieldSetter>.instance.DeleteModel(type);
					break;
				}
                
				m_model_anim_list.RemoveAt(i);
			}
            
			HostDisplaySettings();
			Ready();
		}
	}

	/// <summary>
	/// Acts only once no model change is pending. It sets the belt to waiting-for-start when the
	/// server manager reports the members gathered, and to players-wanted otherwise, then tells the
	/// server loading is finished.
	/// </summary>
	private void Ready()
	{
		if (m_state == STATE.Exit)
		{
			return;
		}

		if (0 < m_model_anim_list.Count)
		{
			return;
		}

		bool ret = TSingleton<BattlesvMgr>.getInstance.IsRoomMemberGathered();

		m_info_belt.SetMassage(ret ? TeamRmInfoBelt.MSG.WAITING_START : TeamRmInfoBelt.MSG.PLAYER_WANTED);

		TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendRoomLoadingFinish();
	}

	private bool IsOpenConfirmationWindow()
	{
		return ((m_confirmation_window != null) && (m_confirmation_window.isOpen));
	}

	/// <summary>
	/// On first use the window is created asynchronously and then kept for reuse. Its left button
	/// exits the room, and auto close is enabled.
	/// </summary>
	private void OpenConfirmationWindow()
	{
		if (m_confirmation_window == null)
		{
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
			{
				if (obj == null)
				{
					return;
				}

				m_confirmation_window = obj.GetComponent<ui.cmn.CmnWindow02>();
				
				if(m_confirmation_window == null)
				{
					return;
				}
                
				m_confirmation_window.onLeftButtonFunc += () => { SetState(STATE.Exit); };
				// 退出しますか?
				m_confirmation_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 10, 11));
				// 退出するとバトルに出撃できませんが本当に退出してよろしいでしょうか。
				m_confirmation_window.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 10, 10)));
				// はい、退出する
				m_confirmation_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
				// いいえ、戻る
				m_confirmation_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
				m_confirmation_window.SetAutoClose(true);

				m_confirmation_window.Open();
			}, this);
		}
		else
		{
			m_confirmation_window.Open();
		}
	}

	private void CloseConfirmationWindow()
	{
		if (IsOpenConfirmationWindow())
		{
			m_confirmation_window.Close();
		}
	}

	#endregion // Internal
}
