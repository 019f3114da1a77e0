// Stand-in for Unity's immediate-mode GUI, legacy GUI elements and gizmos: keeps what scripts set, draws nothing.
namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>Nothing is drawn; a button is clicked when the host pressed the button with its text.</summary>
		public static bool Button(Rect position, string text) { return text == EngineHost.PressedGUIButton; }
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class GUIElement : Behaviour
	{
		public virtual bool HitTest(Vector3 screenPosition) { return false; }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		/// <summary>Screen rectangle: pixelInset moved by the transform's position times the screen size (bottom-left origin).</summary>
		public override bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			Rect r = pixelInset;
			r.x += p.x * Screen.width;
			r.y += p.y * Screen.height;
			return r.Contains(screenPosition);
		}
	}
}
