// Stands in for the Unity engine's AudioSource: it plays its clip by keeping time and no more (no
// sound is made). Its clock is Time.time.
namespace UnityEngine
{
	public class AudioSource : Object
	{
		private bool m_playing;
		private float m_start;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;

		// As in the engine, a clip that does not loop stops playing at its end.
		public bool isPlaying
		{
			get { return m_playing && ( loop || Time.time - m_start < clip.length ); }
		}

		public void Play()
		{
			m_playing = clip != null;
			m_start = Time.time;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}
}
