/*
 * Switches a room member's slot between an entry view and an in-room view, chosen by whether the
 * member is a CPU. The two views sit in m_disp, indexed by DISP, and Awake starts on ENTRY. RoomIn
 * fills the chosen view. If the view changes, RoomIn closes the in/out animator, swaps the active
 * child and reopens it. When switching to ENTRY, it copies the loading animation time from another
 * slot already showing ENTRY, so both loops stay in step.
 */
namespace ui.battle
{
	public class ArthurMemberInfo : INSMonoBehaviour
	{
		public enum DISP
		{
			ENTRY,
			IN,
			sizeof_DISP
		}

		public ArthurMemberInfo.DISP mp_disp
		{
			get;
			private set;
		}

		public ArthurMemberInfoDisp mp_disp_info
		{
			get
			{
				return this.m_disp[(int)this.mp_disp];
			}
		}

		private UI_InOutObject m_inout;
		[UnityEngine.SerializeField]
		private ArthurMemberInfoDisp[] m_disp = new ArthurMemberInfoDisp[2];

		protected void Awake()
		{
			this.m_inout = base.gameObject.GetComponent<UI_InOutObject>();
			if (this.m_inout == null)
			{
				this.m_inout = base.gameObject.AddComponent<UI_InOutObject>();
			}
			this.mp_disp = ArthurMemberInfo.DISP.ENTRY;
			this.m_disp[0].gameObject.SetActive(true);
			this.m_disp[1].gameObject.SetActive(false);
		}

		public void RoomIn(RoomMemberInfo info)
		{
			// is_cpu 0 selects IN; any other value selects ENTRY.
			ArthurMemberInfo.DISP disp = (info.is_cpu == 0) ? ArthurMemberInfo.DISP.IN : ArthurMemberInfo.DISP.ENTRY;
			this.m_disp[(int)disp].SetInfo(info);
			if (this.mp_disp != disp)
			{
				// Captured so the close callback swaps the views chosen in this call, even though
				// mp_disp is reassigned right after Close is requested.
				ArthurMemberInfo.DISP now = this.mp_disp;
				ArthurMemberInfo.DISP next = disp;
				this.m_inout.Close(delegate
				{
					this.m_disp[(int)now].gameObject.SetActive(false);
					this.m_disp[(int)next].gameObject.SetActive(true);
					if (next == ArthurMemberInfo.DISP.ENTRY)
					{
						ArthurPanelBase[] arthurpanels = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.arthurpanels;
						ArthurPanelBase[] array = arthurpanels;
						for (int i = 0; i < array.Length; i++)
						{
							ArthurPanelBase arthurPanelBase = array[i];
							ArthurMemberInfo member_info = arthurPanelBase.member_info;
							if (!(member_info == null) && !(member_info == this) && member_info.mp_disp == ArthurMemberInfo.DISP.ENTRY)
							{
								ArthurMemberInfoDispEntry selfEntry = this.m_disp[0] as ArthurMemberInfoDispEntry;
								ArthurMemberInfoDispEntry arthurMemberInfoDispEntry = member_info.mp_disp_info as ArthurMemberInfoDispEntry;
								selfEntry.mp_anim_state.time = arthurMemberInfoDispEntry.mp_anim_state.time;
								break;
							}
						}
					}
					this.m_inout.Open(null);
				});
			}
			this.mp_disp = disp;
		}
	}
}
