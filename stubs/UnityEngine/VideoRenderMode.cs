// Stands in for the Unity engine's VideoRenderMode: where a VideoPlayer puts its frames.
namespace UnityEngine.Video
{
	public enum VideoRenderMode
	{
		CameraFarPlane,
		CameraNearPlane,
		RenderTexture,
		MaterialOverride,
		APIOnly
	}
}
