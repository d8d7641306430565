// Stands in for NGUI 2.x UIFont: the font asset a UILabel uses (no glyphs are held; text is not drawn).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
