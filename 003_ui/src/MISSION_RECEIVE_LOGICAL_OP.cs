/// <summary>
/// Operator joining mission receive conditions; OR is 0, AND is 1.
/// </summary>
public enum MISSION_RECEIVE_LOGICAL_OP
{
	OR,
	AND,

	sizeof_MISSION_RECEIVE_LOGICAL_OP
}
