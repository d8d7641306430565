/*
 * Loads up to four shared NGUI fonts through the Loader, assigns each font to the labels listed
 * for it, and then runs the queued completion callbacks. Loading starts in Awake. setLabel queues
 * a callback and calls _set, which runs the callback at once when the fonts are already set and
 * otherwise leaves it for the batch in progress. Only fonts whose label list is non-empty are
 * requested, and completion waits for exactly those.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
    public class LabelSettings : INSMonoBehaviour
    {
		private const string FONT01_28_NAME	= "Font01_28";
		private const string FONT02_32_NAME	= "Font02_32";
		private const string FONT03_40_NAME	= "Font03_40";
		private const string FONT04_64_NAME	= "Font04_64";

		private static readonly string FONT_DIRECTORY_PATH	= "03_UI_Assets/Font/";

        [SerializeField] protected List<UILabel> m_Font01_28_list	= new List<UILabel>();
        [SerializeField] protected List<UILabel> m_Font02_32_list	= new List<UILabel>();
        [SerializeField] protected List<UILabel> m_Font03_40_list	= new List<UILabel>();
        [SerializeField] protected List<UILabel> m_Font04_64_list	= new List<UILabel>();

        [SerializeField] protected List<UILabel> m_Font_dbg_list		= new List<UILabel>();
        [SerializeField] protected List<UILabel> m_Font_dbg_login_list	= new List<UILabel>();

		bool m_is_setdata = false;
		/// <summary>
		/// Set while loads are outstanding, so repeated calls add callbacks without requesting the
		/// fonts again.
		/// </summary>
		bool m_is_busy = false;

		public delegate void onComplete();
		private onComplete	m_target = null;

		void Awake()
		{
			_set();
        }

        public void setLabel(onComplete r)
        {
            addCallback(r);

            _set();
        }
        
        public void _set()
        {
        	if (m_is_setdata)
        	{
        		if (null != m_target)
        		{
	        		m_target();
	        		m_target = null;
        		}
        		return;
        	}

        	if (m_is_busy) { return; }

        	m_is_busy = true;

			Loader lodr = ServiceLocator<Loader>.Instance;
			// Bit sets of requested fonts and of answered ones, one bit per font; completion fires
			// when they match. If only the first and third lists have labels, font_state is 0x5,
			// and complete runs on the second answer, whichever arrives first.
			int font_state			= 0;
			int complete_state	= 0;
			font_state |= m_Font01_28_list.Count <= 0 ? 0 : 0x1;
			font_state |= m_Font02_32_list.Count <= 0 ? 0 : 0x2;
			font_state |= m_Font03_40_list.Count <= 0 ? 0 : 0x4;
			font_state |= m_Font04_64_list.Count <= 0 ? 0 : 0x8;
			
			// No labels means no loads. Complete at once so queued callbacks still fire.
			if (font_state == 0) { complete(); return; }

			if (m_Font01_28_list.Count > 0)
			{
				lodr.getFile(AssetBundleDef.RESOURCE_TYPE.Font, FONT01_28_NAME, FONT_DIRECTORY_PATH + FONT01_28_NAME, delegate(UnityEngine.Object _font_obj, string path)
				{
					var font_obj	= _font_obj as GameObject;
					var font		= font_obj != null ? font_obj.GetComponent<UIFont>() : null;
					if (font != null)
					{
						for (int i = 0 ; i < m_Font01_28_list.Count ; i++)
						{
							if (m_Font01_28_list[i] == null)
								continue;
							// The enabled state is saved, the label is switched off while the font
							// changes, and the state is then restored, so a disabled label stays
							// disabled.
							var label	= m_Font01_28_list[i];
							var enb		= label.enabled;
							label.enabled	= false;
							label.font		= font;
							label.enabled	= enb;
						}
					}
					
					// The bit is set even when no UIFont came back, so a failed load does not hold
					// up completion.
					complete_state |= 0x1;

					if (complete_state == font_state)
					{
        				complete();
					}
				});
			}

			if (m_Font02_32_list.Count > 0)
			{
				lodr.getFile(AssetBundleDef.RESOURCE_TYPE.Font, FONT02_32_NAME, FONT_DIRECTORY_PATH + FONT02_32_NAME, delegate(UnityEngine.Object _font_obj, string path)
				{
					var font_obj	= _font_obj as GameObject;
					var font		= font_obj != null ? font_obj.GetComponent<UIFont>() : null;
					if (font != null)
					{
						for (int i = 0 ; i < m_Font02_32_list.Count ; i++)
						{
							// A label that throws here is logged with the asset path, and the loop
							// moves on to the next label.
							try
							{
								if (m_Font02_32_list[i] == null)
									continue;
								var label	= m_Font02_32_list[i];
								var enb		= label.enabled;
								label.enabled	= false;
								label.font		= font;
								label.enabled	= enb;
							}
							catch (System.Exception e)
							{
								Debug.LogError("label_sttetting_exceptin: " + e + " --- " + path);
							}
						}
					}
					
					complete_state |= 0x2;

					if (complete_state == font_state)
					{
        				complete();
					}
				});
			}

			if (m_Font03_40_list.Count > 0)
			{
				lodr.getFile(AssetBundleDef.RESOURCE_TYPE.Font, FONT03_40_NAME, FONT_DIRECTORY_PATH + FONT03_40_NAME, delegate(UnityEngine.Object _font_obj, string path)
				{
					var font_obj	= _font_obj as GameObject;
					var font		= font_obj != null ? font_obj.GetComponent<UIFont>() : null;
					if (font != null)
					{
						for (int i = 0 ; i < m_Font03_40_list.Count ; i++)
						{
							if (m_Font03_40_list[i] == null)
								continue;
							var label	= m_Font03_40_list[i];
							var enb		= label.enabled;
							label.enabled	= false;
							label.font		= font;
							label.enabled	= enb;
						}
					}
					
					complete_state |= 0x4;

					if (complete_state == font_state)
					{
        				complete();
					}
				});
			}

			if (m_Font04_64_list.Count > 0)
			{
				lodr.getFile(AssetBundleDef.RESOURCE_TYPE.Font, FONT04_64_NAME, FONT_DIRECTORY_PATH + FONT04_64_NAME, delegate(UnityEngine.Object _font_obj, string path)
				{
					var font_obj	= _font_obj as GameObject;
					var font		= font_obj != null ? font_obj.GetComponent<UIFont>() : null;
					if (font != null)
					{
						for (int i = 0 ; i < m_Font04_64_list.Count ; i++)
						{
							if (m_Font04_64_list[i] == null)
								continue;
							var label	= m_Font04_64_list[i];
							var enb		= label.enabled;
							label.enabled	= false;
							label.font		= font;
							label.enabled	= enb;
						}
					}
					
					complete_state |= 0x8;

					if (complete_state == font_state)
					{
        				complete();
					}
				});
			}


        }
        
        /// <summary>
        /// Callbacks are combined into one multicast delegate, so each queued caller runs at
        /// completion in the order it was added.
        /// </summary>
        private void addCallback(onComplete r)
        {
	        if (r != null)
	        {
	        	if (null == m_target)
	        		m_target = r;
	        	else
		            m_target += r;
	        }
        }
        
        /// <summary>
        /// Marks the fonts as set and loading as finished, then runs and clears the queued
        /// callbacks so each runs once.
        /// </summary>
        private void complete()
        {
			m_is_setdata = true;
			m_is_busy = false;
			if (null != m_target)
			{
        		m_target();
				m_target = null;
			}
        }
    }
}
