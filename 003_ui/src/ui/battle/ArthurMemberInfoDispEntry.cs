/*
 * Entry view that loads a Loading_Load02 object under m_link_loading once and exposes its
 * animation state, so other slots can match their loading loops to it.
 */
using UnityEngine;

namespace ui.battle
{
	public class ArthurMemberInfoDispEntry : ArthurMemberInfoDisp
	{
		[SerializeField]
		private Transform m_link_loading;

		private Loading_Load02 m_loading_obj;

		/// <summary>
		/// Valid only after the async load has set m_loading_obj.
		/// </summary>
		public AnimationState mp_anim_state
		{
			get
			{
				return this.m_loading_obj.mp_anim_state;
			}
		}

		protected override void OnDestroy()
		{
			if (this.m_loading_obj != null)
			{
				GameObject.Destroy(this.m_loading_obj);
				this.m_loading_obj = null;
			}
			base.OnDestroy();
		}

		public override void SetInfo(RoomMemberInfo info)
		{
			base.SetInfo(info);
			// A load is requested only while nothing is cached; the callback destroys a result
			// that arrives after another request already filled the field.
			if (this.m_loading_obj == null)
			{
				UIMgr.create2DAsync("Loading_Load02", this.m_link_loading, delegate(GameObject obj)
				{
					if (obj == null)
					{
						return;
					}
					if (this.m_loading_obj != null)
					{
						GameObject.Destroy(obj);
					}
					else
					{
						this.m_loading_obj = obj.gameObject.GetComponent<Loading_Load02>();
					}
				}, this);
			}
		}
	}
}
