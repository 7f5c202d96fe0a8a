// Stands in for the Unity engine's VideoPlayer: it plays the video file at url by keeping time and
// no more. Its length is the duration in the file's movie header (the MP4 "mvhd" box); no frame is
// decoded. Its clock is Time.time.
using System;
using System.IO;

namespace UnityEngine.Video
{
	public class VideoPlayer : Object
	{
		private bool m_playing;
		private float m_start;
		private double m_length;
		private RenderTexture m_texture;

		public string url { get; set; }
		public VideoRenderMode renderMode { get; set; }
		public VideoAudioOutputMode audioOutputMode { get; set; }

		// Seconds from the start, up to the end.
		public double time
		{
			get { return m_playing ? Math.Min( Time.time - m_start, m_length ) : 0.0; }
		}

		// As in the engine, a video that does not loop stops playing at its end; a file that can't
		// be read does not play.
		public bool isPlaying
		{
			get { return m_playing && Time.time - m_start < m_length; }
		}

		// The frame, while playing (no pixels are kept).
		public Texture texture
		{
			get { return m_playing ? m_texture : null; }
		}

		public void Play()
		{
			m_length = File.Exists( url ) ? Duration( File.ReadAllBytes( url ) ) : 0.0;
			if( m_texture == null )
				m_texture = new RenderTexture( 1, 1, 0 );
			m_start = Time.time;
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}

		// The "mvhd" box: version and flags (4 bytes), creation and modification times (4 bytes
		// each in version 0, 8 in version 1), the time scale (units a second, 4 bytes), then the
		// duration in those units (4 bytes, or 8 in version 1); big-endian. 0 without the box.
		private static double Duration( byte[] data )
		{
			for( int i = 0; i + 4 <= data.Length; i ++ )
			{
				if( data[i] != 'm' || data[i + 1] != 'v' || data[i + 2] != 'h' || data[i + 3] != 'd' )
					continue;
				int version = data[i + 4];
				int position = i + 8 + ( version == 1 ? 16 : 8 );
				int durationSize = version == 1 ? 8 : 4;
				if( position + 4 + durationSize > data.Length )
					return 0.0;
				long scale = BigEndian( data, position, 4 );
				long duration = BigEndian( data, position + 4, durationSize );
				return scale == 0 ? 0.0 : (double)duration / scale;
			}
			return 0.0;
		}

		private static long BigEndian( byte[] data, int offset, int size )
		{
			long value = 0;
			for( int i = 0; i < size; i ++ )
				value = ( value << 8 ) | data[offset + i];
			return value;
		}
	}
}
