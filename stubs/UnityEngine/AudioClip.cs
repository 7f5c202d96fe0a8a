// Stands in for the Unity engine's AudioClip: it knows its length and no more (no samples are kept).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private int m_samples;
		private int m_channels;
		private int m_frequency;

		// Seconds.
		public float length
		{
			get { return (float)m_samples / m_frequency; }
		}

		// lengthSamples counts samples per channel; frequency is in samples per second.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_samples = lengthSamples;
			clip.m_channels = channels;
			clip.m_frequency = frequency;
			return clip;
		}

		// As in the engine, the interleaved samples must fit in the clip from offsetSamples on.
		public bool SetData(float[] data, int offsetSamples)
		{
			return offsetSamples + data.Length / m_channels <= m_samples;
		}
	}
}
