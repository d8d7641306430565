/// <summary>
/// float constants
/// </summary>
public static class f
{
	public const float ZERO = 0.0f;
}
