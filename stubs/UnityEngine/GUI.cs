// Stand-in for the Unity engine's immediate-mode GUI as the code calls it: a skin asset and texture drawing (nothing draws).
namespace UnityEngine {
	public class GUISkin : Object { }

	public static class GUI {
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
