/*
 * Brings the player into the run animation, then hands off to the Dash action 0.8 s later. Init
 * slides the button UI in. Unless the player is already running, it plays start_run and sets rate
 * 1 over 0.1 s. If that fails, or once start_run ends, EndCallback plays run. When run starts,
 * Exec waits out update_delay and calls update_callback, which switches to Dash, and Exit slides
 * the button UI out.
 */
using System;
using UnityEngine;
namespace Explore {
	public class Explore_ActionRun : Explore_ActionBase {
		enum UPDATE_TYPE : int {
			Change = 0,
			Loop,
			None
		}
		const float change_dash_delay_sec = 0.8f;
		const float change_rate = 1f;
		const float change_sec = 0.1f;

		UPDATE_TYPE updateType;
		/// <summary>
		/// Called each frame once update_delay has run out, and cleared when it returns true.
		/// </summary>
		Func<bool> update_callback;
		float update_delay;



		protected override void Awake()
		{
			updateType = UPDATE_TYPE.None;
		}

		protected override bool ChangeActionEventEnd()
		{
			return ChangeAction(EXPLORE_STAGE_ACTION.Dash);
		}

		public override void Init()
		{
			ChangeInOut(IN_OUT_TYPE.Button, IN_OUT_ANIMATION.In);
			ChangeUpdate(UPDATE_TYPE.Change);

			if(GetPlayerAnimation() != ModelCmnAnimData.ANIMATION_TYPE.run) {
				ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.start_run, (res) =>
				{
					if(res) {
						ChangeRate(change_rate, change_sec);
					} else {
						EndCallback();
					}
				}, EndCallback, change_sec);
			} else {
				EndCallback();
			}
		}
		public override void Exec()
		{
			if(update_callback != null) {
				if(0.0f < update_delay) {
					update_delay -= UnityEngine.Time.deltaTime;
				} else {
					if(update_callback()) {
						update_callback = null;
					}
				}
			}
		}
		public override void Exit()
		{
			ChangeInOut(IN_OUT_TYPE.Button, IN_OUT_ANIMATION.Out);
			ChangeUpdate(UPDATE_TYPE.None);
		}

		bool ChangeDashCallback()
		{
			update_callback = null;
			ChangeActionEventEnd();
			return true;
		}
		void EndCallback()
		{
			switch(updateType) {
				case UPDATE_TYPE.Change:
					ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.run, (res) =>
					{
						update_callback = ChangeDashCallback;
						update_delay = change_dash_delay_sec;
						ChangeUpdate(UPDATE_TYPE.Loop);
					});
					break;
			}
		}
		void ChangeUpdate(UPDATE_TYPE type)
		{
			if(updateType != type) {
				updateType = type;
			}
		}
	}
}
