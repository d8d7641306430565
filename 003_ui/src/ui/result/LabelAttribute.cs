/// <summary>
/// Name a serialized field shows in the inspector; it has no effect at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class LabelAttribute : System.Attribute
{
	public readonly string label;

	public LabelAttribute(string label)
	{
		this.label = label;
	}
}
