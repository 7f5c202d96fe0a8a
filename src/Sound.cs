using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// A sound: an effect whose audio data the game data holds (m_data, read by Asset.ReadSound), or a song
/// or a voice named by m_name in the game's folder. It plays at its volume m_volume times the option
/// volume of its type (Game.m_soundVolume effects, m_voiceVolume voices, m_songVolume songs) and holds its part in the game
/// while it plays: an effect is in Game.m_playingSounds, a song is Game.m_playingMusic (the other music channel is
/// Game.m_otherMusic), the voice of Game.m_voice is Game.m_playingVoice. It gives the part up when it stops or ends.
/// </summary>
public class Sound
{
	public enum TYPE
	{
		VOICE,
		MUSIC,
		SFX
	}

	// The option volumes run from 0 (silent) to this (full).
	public const int VolumeSteps = 10;

	public string m_name = string.Empty;
	public bool m_isLooping;
	public float m_volume = 1f;
	// The audio data of an effect, as the game data holds it.
	public byte[] m_data;

	private TYPE m_type;
	private AudioSource m_source;
	private AudioClip m_clip;
	private string m_clipName = string.Empty;

	public Sound( TYPE type )
	{
		m_type = type;
		m_source = new GameObject( "Sound" ).AddComponent<AudioSource>();
	}

	/// <summary>
	/// Plays the sound from its start at the given volume; false when there is nothing to play
	/// (no file by that name, or audio data it can't read).
	/// </summary>
	public bool Play( float volume )
	{
		if( m_clip == null || m_clipName != m_name )
		{
			m_clipName = m_name;
			m_clip = LoadClip();
		}
		if( m_clip == null )
			return false;

		m_volume = volume;
		m_source.clip = m_clip;
		m_source.loop = m_isLooping;
		m_source.volume = Volume();
		m_source.Play();

		switch( m_type )
		{
		case TYPE.SFX:
			if( G.Game.m_playingSounds.Contains( this ) == false )
				G.Game.m_playingSounds.Add( this );
			break;
		case TYPE.MUSIC:
			G.Game.m_playingMusic = this;
			G.Game.m_otherMusic = this == G.Game.m_music ? G.Game.m_secondMusic : G.Game.m_music;
			break;
		case TYPE.VOICE:
			if( this == G.Game.m_voice )
				G.Game.m_playingVoice = this;
			break;
		}
		return true;
	}

	public void Stop( )
	{
		m_source.Stop();
		G.Game.m_playingSounds.Remove( this );
		if( G.Game.m_playingVoice == this )
			G.Game.m_playingVoice = null;
		if( G.Game.m_playingMusic == this )
			G.Game.m_playingMusic = null;
	}

	/// <summary>
	/// Each frame: while it plays it follows the option volume; once it has ended it stops as Stop
	/// does. True when that took it out of Game.m_playingSounds.
	/// </summary>
	public bool Update( )
	{
		if( m_source.isPlaying )
		{
			m_source.volume = Volume();
			return false;
		}
		bool listed = G.Game.m_playingSounds.Contains( this );
		Stop();
		return listed;
	}

	public void SetVolume( float volume )
	{
		m_volume = volume;
		m_source.volume = Volume();
	}

	public float GetVolume( )
	{
		return m_volume;
	}

	// The volume the source plays at.
	private float Volume( )
	{
		int option;
		switch( m_type )
		{
		case TYPE.SFX: option = G.Game.m_soundVolume; break;
		case TYPE.VOICE: option = G.Game.m_voiceVolume; break;
		default: option = G.Game.m_songVolume; break;
		}
		return m_volume * option / VolumeSteps;
	}

	// An effect's clip comes from its data; a song's or a voice's from the file named m_name in the
	// game's folder (the folder of the game data).
	private AudioClip LoadClip( )
	{
		if( m_type == TYPE.SFX )
			return Decode( m_name, m_data );
		string file = Path.Combine( Path.GetDirectoryName( G.GameDataFile ), m_name );
		if( G.FileExists( file ) == false )
			return null;
		return Decode( m_name, File.ReadAllBytes( file ) );
	}

	/// <summary>
	/// Audio data is a RIFF WAVE file of 8 or 16-bit integer samples. Its chunks follow the
	/// 12-byte header, each an id, a 32-bit size and the data padded to an even size; "fmt " gives
	/// the format and "data" the samples, which the clip gets as floats from -1 to 1. Null for any
	/// other data.
	/// </summary>
	private static AudioClip Decode( string name, byte[] data )
	{
		if( data.Length < 12 || Encoding.ASCII.GetString( data, 0, 4 ) != "RIFF" || Encoding.ASCII.GetString( data, 8, 4 ) != "WAVE" )
			return null;
		int channels = 0;
		int frequency = 0;
		int bits = 0;
		int position = 12;
		while( position + 8 <= data.Length )
		{
			string id = Encoding.ASCII.GetString( data, position, 4 );
			int size = BitConverter.ToInt32( data, position + 4 );
			position += 8;
			if( id == "fmt " )
			{
				// Format 1 is integer samples.
				if( BitConverter.ToInt16( data, position ) != 1 )
					return null;
				channels = BitConverter.ToInt16( data, position + 2 );
				frequency = BitConverter.ToInt32( data, position + 4 );
				bits = BitConverter.ToInt16( data, position + 14 );
			}
			else if( id == "data" )
			{
				if( channels == 0 || ( bits != 8 && bits != 16 ) )
					return null;
				int bytesPerSample = bits / 8;
				float[] samples = new float[Math.Min( size, data.Length - position ) / bytesPerSample / channels * channels];
				for( int i = 0; i < samples.Length; i ++ )
				{
					// 8-bit samples are unsigned around 128, 16-bit ones signed.
					if( bits == 8 )
						samples[i] = ( data[position + i] - 128 ) / 128f;
					else
						samples[i] = BitConverter.ToInt16( data, position + i * 2 ) / 32768f;
				}
				AudioClip clip = AudioClip.Create( name, samples.Length / channels, channels, frequency, false );
				clip.SetData( samples, 0 );
				return clip;
			}
			position += size + size % 2;
		}
		return null;
	}
}
