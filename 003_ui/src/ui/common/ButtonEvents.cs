/*
 * Plays a sound, a 2D effect and messages to other objects for six pointer events on a button.
 * Start adds one UIButtonMessage per trigger, each aimed back at this GameObject with one of the
 * handler names below. Each handler passes its own EventData to onEvent, which runs the sound,
 * then the effect, then the notify list, in that order. An EventData left at its defaults plays
 * nothing and notifies no one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui.common
{
	/// <summary>
	/// ボタンのイベント それぞれでSEとかエフェクトとか再生できます
	/// </summary>
	public class ButtonEvents : INSMonoBehaviour
	{
		/// <summary>
		/// 一つのイベントで処理する内容
		/// </summary>
		[Serializable]
		public class EventData
		{
			/// <summary>
			/// ユーザー定義にして欲しいそうな
			/// </summary>
			[Serializable]
			public class Notify
			{
				public GameObject target;
				public string func_name = string.Empty;
			}

			public int se_id = -1;
			public float se_vol = 1.0f;
			public string fx_name = String.Empty;
			public List<Notify> notify_list = new List<Notify>();
		}

		public EventData click_evt;		//!< クリック
		public EventData mouseover_evt;	//!< マウスオーバー
		public EventData mouseout_evt;	//!< マウスアウト
		public EventData press_evt;		//!< 押下
		public EventData release_evt;	//!< 離した時
		public EventData doubleclick_evt;	//!< ダブルクリック

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			// UINGUIのボタンコンポーネントを追加
			var btn = this.gameObject.AddComponent<UIButtonMessage>();
			// Each functionName string must match a public handler name below exactly, because the
			// handler is looked up by that string; renaming a handler without changing its string
			// leaves that trigger doing nothing.
			btn.target = this.gameObject;
			btn.trigger = UIButtonMessage.Trigger.OnClick;
			btn.functionName = "onClick";
			btn = this.gameObject.AddComponent<UIButtonMessage>();
			btn.target = this.gameObject;
			btn.trigger = UIButtonMessage.Trigger.OnMouseOver;
			btn.functionName = "onMouseOver";
			btn = this.gameObject.AddComponent<UIButtonMessage>();
			btn.target = this.gameObject;
			btn.trigger = UIButtonMessage.Trigger.OnMouseOut;
			btn.functionName = "onMouseOut";
			btn = this.gameObject.AddComponent<UIButtonMessage>();
			btn.target = this.gameObject;
			btn.trigger = UIButtonMessage.Trigger.OnPress;
			btn.functionName = "onPress";
			btn = this.gameObject.AddComponent<UIButtonMessage>();
			btn.target = this.gameObject;
			btn.trigger = UIButtonMessage.Trigger.OnRelease;
			btn.functionName = "onRelease";
			btn = this.gameObject.AddComponent<UIButtonMessage>();
			btn.target = this.gameObject;
			btn.trigger = UIButtonMessage.Trigger.OnDoubleClick;
			btn.functionName = "onDoubleClick";
		}

		/// <summary>
		/// クリック時
		/// </summary>
		public void onClick()
		{
			onEvent(ref click_evt);
		}

		/// <summary>
		/// マウスオーバー
		/// </summary>
		public void onMouseOver()
		{
			onEvent(ref mouseover_evt);
		}

		/// <summary>
		/// マウスアウト
		/// </summary>
		public void onMouseOut()
		{
			onEvent(ref mouseout_evt);
		}

		/// <summary>
		/// 押下時
		/// </summary>
		public void onPress()
		{
			onEvent(ref press_evt);
		}

		/// <summary>
		/// 離した時
		/// </summary>
		public void onRelease()
		{
			onEvent(ref release_evt);
		}

		/// <summary>
		/// ダブルクリック時
		/// </summary>
		public void onDoubleClick()
		{
			onEvent(ref doubleclick_evt);
		}

		/// <summary>
		/// イベントの内容実行
		/// </summary>
		/// <param name="evt">処理内容</param>
		private void onEvent(ref EventData evt)
		{
			// se
			if (evt.se_id != -1)
			{
				// An se_id of -1 means no sound; any other value is played at se_vol, which
				// defaults to 1.
				Sound.onShotSE(evt.se_id,evt.se_vol);
			}

			// エフェクト
			if (!string.IsNullOrEmpty(evt.fx_name))
			{
				// 2Dエフェクトをプレハブから読み込み
				// あと同じエフェクトをたくさん呼んだときのために2Dエフェクトマネージャかませ
				var mgr = TSingleton<EffectMgr>.Instance;
				// A null or empty fx_name skips the effect; otherwise the effect is requested from
				// the shared EffectMgr, passing this button's transform.
				mgr.create2DAsync(evt.fx_name, this.gameObject.transform, 0.0f, null);
			}

			// 他に通知なら渡す
			for(var i = 0; i < evt.notify_list.Count; ++i)
			{
				var nt = evt.notify_list[i];
				// Entries are handled in list order, and each receives this button's GameObject as
				// the message argument, so one receiver method can tell which button fired.
				notifyEvent(ref	nt);
			}
		}

		/// <summary>
		/// イベント通知
		/// </summary>
		/// <param name="notify">Notify.</param>
		void notifyEvent(ref EventData.Notify notify)
		{
			// Entries with no function name or no target are skipped; under Unity's overloaded
			// equality, a destroyed target also compares equal to null here.
			if (String.IsNullOrEmpty(notify.func_name))
				return;
			if(notify.target == null)
				return;
			// DontRequireReceiver makes a target without a matching method be ignored rather than
			// reported as an error.
			notify.target.SendMessage(notify.func_name,gameObject,SendMessageOptions.DontRequireReceiver);
		}
	}
}
