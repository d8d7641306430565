/*
 * A map model that also places an optional filter object under the main camera's "link_filter"
 * child and destroys it on release.
 */
using System;
using UnityEngine;

namespace battle
{
	public class FieldMapModel : MapModel
	{
		protected GameObject m_filter;

		public void Initialize(int map_id, UnityEngine.Object obj, UnityEngine.Object filter_obj)
		{
			base.Initialize(map_id, obj);
			if (filter_obj != null)
			{
				GameObject gameObject = GameObject.FindGameObjectWithTag("MainCamera");
				Transform transform = (!(gameObject != null)) ? null : gameObject.transform.FindChild("link_filter");
				// If there is no filter asset, no tagged camera or no such child, the map is
				// loaded without a filter.
				if (transform != null)
				{
					this.m_filter = (UnityEngine.Object.Instantiate(filter_obj) as GameObject);
					GameObjectMgr.setTransform(ref this.m_filter, transform, false, true);
					// Snaps the filter to the link's origin and matches the link's world rotation.
					this.m_filter.transform.localPosition = Vector3.zero;
					this.m_filter.transform.rotation = transform.rotation;
				}
			}
		}

		public override void Release()
		{
			base.Release();
			if (this.m_filter != null)
			{
				UnityEngine.Object.Destroy(this.m_filter);
				this.m_filter = null;
			}
		}
	}
}
