// Stands in for the Unity engine's KeyCode: the keys the program names, with the engine's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		P = 112,
		X = 120,
		Z = 122
	}
}
