/// <summary>
/// PHYSICS, MAGIC and ALL take 0 to 2, so sizeof_SKILL_PHYSICS_TYPE is 3.
/// </summary>
public enum SKILL_PHYSICS_TYPE
{
	PHYSICS,
	MAGIC,
	ALL,

	sizeof_SKILL_PHYSICS_TYPE,
}
