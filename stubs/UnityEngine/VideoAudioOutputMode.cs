// Stands in for the Unity engine's VideoAudioOutputMode: where a VideoPlayer sends the video's sound.
namespace UnityEngine.Video
{
	public enum VideoAudioOutputMode
	{
		None,
		AudioSource,
		Direct,
		APIOnly
	}
}
