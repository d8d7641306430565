/// <summary>
/// Damage motion kind; used as the motion number and matched by name, values 0..N-1.
/// </summary>
public enum DAMAGE_TYPE
{
	Upper,
	Lower
}
