/*
 * Holds Inspector-set clip names and event names per EXPLORE_TREASURE_ANIM value, both read by
 * index, and returns null for values at or past sizeof_ANIM.
 */
using UnityEngine;

namespace Explore
{
	public class Explore_TreasureAnim : UnityEngine.MonoBehaviour {
			
		public string GetAnimName( EXPLORE_TREASURE_ANIM type )
		{
			if( type >= EXPLORE_TREASURE_ANIM.sizeof_ANIM )
			{
				return null;
			}
			// The enum's integer value is the array index, so the first value reads element 0;
			// each array needs an entry for every value below sizeof_ANIM.
			return m_anim_name[(int)type];
		}
		
		public string GetEventAnimName( EXPLORE_TREASURE_ANIM type )
		{
			if( type >= EXPLORE_TREASURE_ANIM.sizeof_ANIM )
			{
				return null;
			}
			return m_event_name[(int)type];
		}
		
		[SerializeField]
		private string[] m_anim_name;
		
		[SerializeField]
		private string[] m_event_name;
	}
}
