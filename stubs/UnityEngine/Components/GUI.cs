// Stand-in for UnityEngine.Screen, GUI and Gizmos (not the real engine): the screen size, the immediate-mode
// GUI tint, and editor gizmo calls (nothing is drawn).
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1920, s_Height = 1080;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
