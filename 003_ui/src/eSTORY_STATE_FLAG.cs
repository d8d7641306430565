/// <summary>
/// Bit positions in a story's state_flag, as tested with Global.bit_and. Bit 2 is the lock bit
/// the sub-story lists test too (0 new, 1 cleared, 3 battle); waiting for release is the next bit.
/// </summary>
public enum eSTORY_STATE_FLAG
{
	IS_LOCK = 2,
	IS_WAITING = 4,
}
