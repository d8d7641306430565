/*
 * Base window for gacha confirmations. Subclasses fill their content in SetGachaInfos and call
 * RunExecGachaEvent or RunCloseButtonEvent, which forward to the handlers the owner has
 * subscribed. ClearEvents removes every subscriber at once, and SetActiveFilter shows or hides a
 * filter object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;


namespace ui.gacha
{
	/// <summary>
	/// ガチャへの誘導ウインドウの親クラス
	/// </summary>
	public class IGachaCheckWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField] GameObject filterObject;

        public event Action<GachaInfo> OnExecGachaFunc = null;
        public event Action OnCloseButtonFunc = null;

		/// <summary>
		/// フィルターの表示非表示
		/// </summary>
		public void SetActiveFilter(bool is_active)
		{
			filterObject.SetActive(is_active);
		}


        public virtual void SetGachaInfos(List<GachaInfo> gacha_infos)
        {
        }

        public virtual void ClearEvents()
        {
            OnExecGachaFunc = null;
            OnCloseButtonFunc = null;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed, so subclasses can call it unconditionally.
        /// </summary>
        protected void RunExecGachaEvent(GachaInfo gacha_info)
        {
            if (null != OnExecGachaFunc)
            {
                OnExecGachaFunc(gacha_info);
            }
        }

        protected void RunCloseButtonEvent()
        {
            if (null != OnCloseButtonFunc)
            {
                OnCloseButtonFunc();
            }
        }
	}
}
