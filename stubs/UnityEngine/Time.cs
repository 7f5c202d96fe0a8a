// Stands in for the Unity engine's Time; the host sets the frame's step and the clock.
namespace UnityEngine
{
	public class Time
	{
		// Seconds since the last frame.
		public static float deltaTime { get; set; }
		// Seconds since the start.
		public static float time { get; set; }
	}
}
