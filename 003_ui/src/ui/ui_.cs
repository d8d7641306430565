/// <summary>
/// int constants
/// </summary>
public static class ui_
{
	public const int MINUS_ONE = -1;
	public const int ZERO = 0;
	public const int ONE = 1;
}
