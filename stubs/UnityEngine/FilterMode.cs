// Stands in for the Unity engine's FilterMode: how a texture is sampled.
namespace UnityEngine
{
	public enum FilterMode
	{
		Bilinear = 1
	}
}
