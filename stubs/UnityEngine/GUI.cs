// Stand-in for Unity's engine API: immediate-mode GUI and GUIText (they keep values; nothing is drawn; a button is pressed only through Engine.PressGUIButton).
namespace UnityEngine
{
	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUIStyle
	{
		public int fontSize;
		public float lineHeight { get { return fontSize > 0 ? fontSize : 16; } }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle scrollView = new GUIStyle();
	}

	// The button or toggle of the label Engine.PressGUIButton names is pressed in the next OnGUI; fields return what they were given.
	public class GUI
	{
		static GUISkin s_skin;
		internal static string s_pressed;

		public static GUISkin skin
		{
			get { if ((object)s_skin == null) s_skin = new GUISkin(); return s_skin; }
			set { s_skin = value; }
		}

		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return text == s_pressed; }
		public static bool Toggle(Rect position, bool value, string text) { return text == s_pressed ? !value : value; }
		public static string TextArea(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
