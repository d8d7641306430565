/*
 * Loads each listed atlas prefab through the shared Loader, hands the UIAtlas it carries to the
 * sprites listed with it, and then runs the queued completion callbacks. Callers go through
 * setAtlas, which queues a callback and starts loading. Once every load has answered, m_is_setdata
 * stays true, so later calls run their callback at once without loading again. While a batch is
 * loading, m_is_busy stops a second call from requesting the same files, and that caller's
 * callback waits in m_target for the batch to finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
    public class AtlasSettings : INSMonoBehaviour
    {
		private static readonly string ATLAS_DIRECTORY_PATH	= "03_UI_Assets/Atlas/";

        [SerializeField] protected List<Settings> m_settings_list = new List<Settings>();

        /// <summary>
        /// When set, Start begins loading without waiting for a setAtlas call.
        /// </summary>
        [SerializeField, HideInInspector] protected bool m_is_run_start_time = false;

		bool m_is_setdata = false;
		bool m_is_busy = false;

		public delegate void onComplete();
		private onComplete m_target = null;
        
		void Start()
		{
			if (m_is_run_start_time)
				_set();
        }

        public void setAtlas(onComplete r)
        {
            addCallback(r);

            _set();
        }

        void _set()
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
			// Shared by every load callback below, so completion fires when the number of answered
			// loads reaches the list count, whatever order they arrive in.
			int complete_ct = 0;

			for (int i = 0 ; i < m_settings_list.Count ; i++)
	        {
	        	var settings = m_settings_list[i];

				string atlas_path = ATLAS_DIRECTORY_PATH + settings.name;
				lodr.getFile(AssetBundleDef.RESOURCE_TYPE.GameObject, atlas_path, atlas_path, delegate(UnityEngine.Object _atlas_obj, string path)
				{
					var atlas_obj	= _atlas_obj as GameObject;
					var atlas		= atlas_obj != null ? atlas_obj.GetComponent<UIAtlas>() : null;
					if (atlas != null)
					{
						for (int sprite_i = 0 ; sprite_i < settings.sprite_list.Count ; sprite_i++)
						{
							try
							{
								if (settings.sprite_list[sprite_i] == null)
									continue;
								settings.sprite_list[sprite_i].atlas = atlas;
							}
							catch (System.Exception e)
							{
									Debug.LogError("atlas_sttetting_exceptin: " + e + " --- " + path);
							}
						}
					}
					
					// Counted even when the object was missing or had no UIAtlas, so a failed load
					// still lets the batch finish.
					complete_ct++;

					if (complete_ct >= m_settings_list.Count)
					{
						m_is_setdata = true;
	        			m_is_busy = false;
		        		if (null != m_target)
		        		{
			        		m_target();
			        		m_target = null;
		        		}
					}
				});
	        }
        }
        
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

        [Serializable]
        public class Settings
        {
            public string name;
            public List<UISprite> sprite_list   = new List<UISprite>();
        }
    }
}
