/*
 * Looping banner list for one BannerCache kind that advances by one item every 5.5 seconds.
 * SetItemCount sizes the list from the cache, jumps to the first item and restarts the timer.
 * Hover or press stops the timer and leaving or releasing restarts it, so the list does not move
 * under the pointer. The timer runs only when there is more than one item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace ui.common
{
	// バナー用リストビュー
	public class BannerList : DynamicLoopList
	{
		/// <summary>
		/// Tracks whether the coroutine was started, so StopTimer calls StopCoroutine only when
		/// there is something to stop.
		/// </summary>
		private		bool			m_timer = false;

		// バナーの種類
		public		BannerCache.KIND banner_kind { get; set; }

        public override void onMouseOver()
        {
            StopTimer();

            base.onMouseOver();
        }

        public override void onMouseOut()
        {
            SetTimer();

            base.onMouseOut();
        }

        public override void	 onPress()
        {
            StopTimer();

            base.onPress();
        }

        public override void onRelease()
        {
            SetTimer();

            base.onRelease();
        }
        
		// アイテムの個数
		public void SetItemCount()
		{
            // With no cache instance the count is 0, so SetTimer below does not start scrolling.
            int item_num = (TSingleton<BannerCache>.getInstance == null) ? 0 : TSingleton<BannerCache>.getInstance.GetBannerNum(banner_kind);
            setItemCount(0);
            switch (m_scroll)
			{
                case CtrlClip.SCROLL.H:
                case CtrlClip.SCROLL.HV:
                    setItemCount(item_num, item_num);
                    break;
                case CtrlClip.SCROLL.V:
                    setItemCount(item_num);
                    break;
            }
			
			setItemIndex(0, 0, false);
            
            SetTimer();
        }
		
		public List<Banner> GetBannerList()
		{
            if (TSingleton<BannerCache>.getInstance == null)
            {
                return null;
            }

            return TSingleton<BannerCache>.getInstance.GetBannerList(banner_kind);
        }

        public void SetTimer()
        {
            StopTimer();

            if (1 < item_count)
            {
                // Started by name so StopCoroutine("Timer") can stop it; Unity's string overload
                // stops only coroutines started by name.
                StartCoroutine("Timer");
                m_timer = true;
            }
        }

        public void StopTimer()
        {
            if (m_timer == true)
            {
                StopCoroutine("Timer");
                m_timer = false;
            }
        }

        IEnumerator Timer()
        {
            // The first wait comes before the loop, so the first banner stays 5.5 s before the
            // first scroll.
            yield return new WaitForSeconds(5.5f);

            while (true)
            {
                Scroll();

                yield return new WaitForSeconds(5.5f);
            }
        }

        private void Scroll()
        {
            switch (m_scroll)
            {
                case CtrlClip.SCROLL.H:
                case CtrlClip.SCROLL.HV:
                    // Horizontal lists move the target by -m_im_w on x and vertical lists by
                    // m_im_h on y, one step per tick.
                    setTarget(getScrollPos() + new Vector3(-m_im_w, 0), true);
                    break;
                case CtrlClip.SCROLL.V:
                    setTarget(getScrollPos() + new Vector3(0, m_im_h), true);
                    break;
            }
        }
	}
}
