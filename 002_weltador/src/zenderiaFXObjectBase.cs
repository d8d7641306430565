using System.Runtime.CompilerServices;

namespace weltador
{
	public class zenderiaFXObjectBase
	{
		/// <summary>
		/// Shared placeholder instance whose hooks all do nothing.
		/// </summary>
		protected static zenderiaFXObjectBase INVALID = new zenderiaFXObjectBase();
		public virtual void CSI(int num)
		{
		}
		public virtual void CSU()
		{
		}
		public virtual void CSA()
		{
		}
		/// <summary>
		/// Base version creates nothing and returns null.
		/// </summary>
		public virtual zenderiaFXObject CI(float ptcl_life)
		{
			return null;
		}
		public virtual bool CUD(float elapsed_frame)
		{
			return false;
		}
		public virtual bool CUI(float elapsed_frame)
		{
			return false;
		}
		public virtual void CA()
		{
		}
	}
}
