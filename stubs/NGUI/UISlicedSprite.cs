// Stands in for NGUI 2.x UISlicedSprite: a UISprite drawn as nine slices (same data, reports the Sliced type).
public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}
