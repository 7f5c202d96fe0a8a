// Stands in for the Unity engine's Screen; the host sets the screen's size and modes.
namespace UnityEngine
{
	public class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions { get; set; } = new Resolution[] { new Resolution { width = 1280, height = 720 } };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
