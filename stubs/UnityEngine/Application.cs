// Stands in for the Unity engine's Application. The host points the paths at a game folder and
// reads quitRequested to know whether the program asked to quit.
using System;
using System.IO;

namespace UnityEngine
{
	public class Application
	{
		public static string persistentDataPath { get; set; } = BaseFolder();
		public static string streamingAssetsPath { get; set; } = BaseFolder();

		// -1 runs at the platform's default rate.
		public static int targetFrameRate { get; set; } = -1;

		// The host sets the system's language.
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static bool quitRequested;

		public static void Quit()
		{
			quitRequested = true;
		}

		// The engine's paths have no trailing separator.
		private static string BaseFolder()
		{
			return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
		}
	}
}
