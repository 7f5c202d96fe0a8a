// Stands in for the Unity engine's TextureWrapMode: what a texture shows past its edges.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Clamp = 1
	}
}
