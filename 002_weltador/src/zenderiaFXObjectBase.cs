/*
 * Supplies no-op defaults for the child-sample, child-creation, child-update and draw-preparation
 * hooks, returning null or false where a value is needed; INVALID holds one shared instance of
 * this base type.
 */
using System.Runtime.CompilerServices;

namespace weltador
{
	public class zenderiaFXObjectBase
	{
		protected static zenderiaFXObjectBase INVALID = new zenderiaFXObjectBase();
		public virtual void InitChildSample(int num)
		{
		}
		public virtual void UpdateChildSample()
		{
		}
		public virtual void DrawChildSample()
		{
		}
		public virtual zenderiaFXObject CreateChild(float ptcl_life)
		{
			return null;
		}
		public virtual bool UpdateAttachedChild(float elapsed_frame)
		{
			return false;
		}
		public virtual bool UpdateDetachedChild(float elapsed_frame)
		{
			return false;
		}
		public virtual void PrepareChildDraw()
		{
		}
	}
}
