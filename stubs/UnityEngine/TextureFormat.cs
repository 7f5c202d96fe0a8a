// Stands in for the Unity engine's TextureFormat: the pixel formats the program names.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}
}
