/*
 * Instantiates a stage model for a map id and keeps it, along with any AnimationRateControl found
 * on it. Release destroys the instance, and subclasses extend Release.
 */
using System;
using UnityEngine;

namespace battle
{
	public class MapModel
	{
		protected int m_map_id;

		protected GameObject m_model;

		public int map_id
		{
			get
			{
				return this.m_map_id;
			}
		}

		public GameObject model
		{
			get
			{
				return this.m_model;
			}
		}

		public AnimationRateControl anim_rate_control { get; protected set; }

		public void Initialize(int map_id, UnityEngine.Object obj)
		{
			this.m_map_id = map_id;
			this.m_model = (UnityEngine.Object.Instantiate(obj) as GameObject);
			// Null when the model has no such component.
			this.anim_rate_control = this.m_model.GetComponent<AnimationRateControl>();
		}

		public virtual void Release()
		{
			if (this.m_model != null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				this.m_model = null;
			}
		}
	}
}
