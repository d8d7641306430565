/*
 * Base view for one member slot; SetInfo does nothing here and subclasses fill it in.
 */
namespace ui.battle
{
	public class ArthurMemberInfoDisp : INSMonoBehaviour
	{
		public virtual void SetInfo(RoomMemberInfo info)
		{
		}
	}
}
