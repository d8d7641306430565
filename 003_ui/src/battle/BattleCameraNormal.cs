/*
 * Drives a battle camera as a two-state machine chosen by update_mode, with Exec calling
 * UpdateWait or UpdateMove through a table filled in the constructor. While waiting, it compares
 * the camera type held by BattleCameraManage with its own. When they differ, it loads start and
 * end placements from BattlePlacementManage and switches to Move, blending position, target, field
 * of view and near clip over camera_info.move_time. When the blend ends it snaps to the end
 * placement and returns to Wait, which IsDone reports as finished.
 */
using UnityEngine;
using System;
using battle;

namespace battle
{
	public class BattleCameraNormal : BattleCameraBase
	{
		public UPDATE_MODE update_mode;
		/// <summary>
		/// Holds one handler per UPDATE_MODE; None is both the array length and a mode with no
		/// handler.
		/// </summary>
		private Action[] m_updateFunctions;
		public enum UPDATE_MODE
		{
			Wait,
			Move,
			None,
		};

		private Action[] updateFunctions
		{
			get
			{
				if (m_updateFunctions == null)
				{
					m_updateFunctions = new Action[(int)(UPDATE_MODE.None)];
					for (int i = 0; i < 2; ++i)
					{
						m_updateFunctions[i] = null;
					}
				}
				return m_updateFunctions;
			}
		}

		BattleCameraManage.CAMERA_TYPE camera_type;

		BattlePlacementManage.CameraInfo info_start;
		BattlePlacementManage.CameraInfo info_end;

		float move_time;
		float update_time;

		bool CalcMove()
		{
			if (move_time <= 0)
			{
				SetCamera( info_end );
				return false;
			}

			update_time -= Time.deltaTime;
			if (update_time <= 0)
			{
				SetCamera( info_end );
				return false;
			}

			// per runs from 1 down to 0, so the blend starts at info_start and ends at info_end;
			// e.g. move_time 2 with 0.5 s left gives per 0.25, three quarters of the way to the
			// end.
			float per = update_time / move_time;
			// 補間
			BattlePlacementManage.CameraInfo info
				= new BattlePlacementManage.CameraInfo();

			info.camera_position = info_end.camera_position + (info_start.camera_position - info_end.camera_position) * per;
			info.target_position = info_end.target_position + (info_start.target_position - info_end.target_position) * per;
			info.field_of_view = info_end.field_of_view + (info_start.field_of_view - info_end.field_of_view) * per;
			info.near_clip = info_end.near_clip + (info_start.near_clip - info_end.near_clip) * per;

			SetCamera( info );

			return true;
		}

		void UpdateWait()
		{
			if (ChangeCamera())
			{
				ChangeMode(UPDATE_MODE.Move);
				return;
			}
			CalcEndCallback();
		}

		void UpdateMove()
		{
			if (CalcMove()) return;
			// If the type changes again during a move, the new move starts from the last target's
			// placement, because camera_type already names it, and not from the current blended
			// view.
			if (ChangeCamera()) return;
			ChangeMode(UPDATE_MODE.Wait);
		}

		public BattleCameraNormal()
		{
			if (updateFunctions != null)
			{
				updateFunctions[(int)UPDATE_MODE.Wait] = UpdateWait;
				updateFunctions[(int)UPDATE_MODE.Move] = UpdateMove;
			}
		}

		void ChangeMode( UPDATE_MODE mode )
		{
			if (update_mode == mode)
			{
				return;
			}
			update_mode = mode;
		}

		bool ChangeCamera()
		{
			BattleCameraManage camera_manage = BattleCameraManage.instance;
			BattlePlacementManage placement_manage = BattlePlacementManage.instance;
			if (placement_manage == null
			|| camera_manage == null)
			{
				return false;
			}

			// Nothing to do while the manager still names the type this camera last moved to.
			if (this.camera_type == camera_manage.cameraType)
			{
				return false;
			}

			info_end = placement_manage.GetCameraInfo( camera_manage.cameraType );
			if (info_end == null)
			{
				return false;
			}

			info_start = placement_manage.GetCameraInfo( this.camera_type );
			if (info_start == null)
			{
				// With no start placement, the move still takes its full time but stays on the end
				// placement.
				info_start = info_end;
			}
			this.move_time = camera_info.move_time;
			this.update_time = this.move_time;

			// Recorded only after the end placement is found, so a failed lookup is retried on the
			// next Wait frame.
			this.camera_type = camera_manage.cameraType;

			return true;
		}

		bool SetCamera( BattlePlacementManage.CameraInfo info )
		{
			if (info == null)
			{
				return false;
			}

			BattlePlacementManage placement_manage = BattlePlacementManage.instance;
			if (placement_manage == null)
			{
				return false;
			}

			BattleCameraManage camera_manage = BattleCameraManage.instance;
			if (camera_manage == null)
			{
				return false;
			}
			GameObject _camera = BattleCameraManage.instance.getCameraObject;
			camera_manage.field_of_view = info.field_of_view;
			camera_manage.near_clip = info.near_clip;

			// Placements are offsets from the root position, and CalcRotate turns the camera
			// toward the target point.
			_camera.transform.position = placement_manage.GetRootPosition() + info.camera_position;
			CalcRotate(placement_manage.GetRootPosition() + info.target_position);

			return true;
		}

		public override bool IsDone()
		{
			return (update_mode == UPDATE_MODE.Wait);
		}

		public override void Init()
		{
			base.Init();

			BattleCameraManage camera_manage = BattleCameraManage.instance;
			BattlePlacementManage placement_manage = BattlePlacementManage.instance;

			// Snaps straight to the current type's placement with no blend; if a manager or the
			// placement is missing, camera_type is left as is and a later Wait frame starts a
			// move.
			ChangeParent(CAMERA_PARENT.Root);
			if (placement_manage != null
			&& camera_manage != null)
			{
				BattlePlacementManage.CameraInfo info = placement_manage.GetCameraInfo(camera_manage.cameraType);
				if (info != null)
				{
					SetCamera(info);
					camera_type = camera_manage.cameraType;
				}
			}

			ChangeMode(UPDATE_MODE.Wait);
		}

		public override void Exec()
		{
			base.Exec();

			if (m_updateFunctions != null
			&& (int)(update_mode) < (int)(UPDATE_MODE.None)
			&& m_updateFunctions[(int)(update_mode)] != null)
			{
				m_updateFunctions[(int)(update_mode)]();
			}
		}

		public override void Exit(bool change_same)
		{
			base.Exit(change_same);
		}
	}
}
