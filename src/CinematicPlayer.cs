using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays a cinematic (m_cinematic) full screen: its video for the text language and its sound for the audio
/// language, both files in the game's folder, with its subtitles for the text language, each shown
/// from its start to its end time on the video's clock. It ends with the video or when skipped.
/// </summary>
public class CinematicPlayer
{
	// Subtitles stand this far above the bottom of the view, as the command line stands below its
	// top.
	private const int SubtitleMargin = 16;

	public Cinematic m_cinematic;

	private VideoPlayer m_video;
	private Sound m_sound;
	// The subtitle due, null between subtitles.
	private CinematicText m_text;

	public void Init( )
	{
		// The game draws the frames itself, and the sound comes apart in the audio language.
		m_video = new GameObject( "Cinematic" ).AddComponent<VideoPlayer>();
		m_video.renderMode = VideoRenderMode.APIOnly;
		m_video.audioOutputMode = VideoAudioOutputMode.None;
		m_sound = new Sound( Sound.TYPE.VOICE );
	}

	/// <summary>
	/// Starts a cinematic; false, with nothing playing, when its video file is missing.
	/// </summary>
	public bool Play( Cinematic cinematic )
	{
		Stop();
		string folder = Path.GetDirectoryName( G.GameDataFile );
		string video = Path.Combine( folder, cinematic.m_videoFiles[G.Game.m_textLanguage] );
		if( G.FileExists( video ) == false )
			return false;
		m_cinematic = cinematic;
		m_video.url = video;
		m_video.Play();
		m_sound.m_name = cinematic.m_soundFiles[G.Game.m_audioLanguage];
		m_sound.Play( 1f );
		return true;
	}

	public void Stop( )
	{
		m_video.Stop();
		m_sound.Stop();
		m_text = null;
		m_cinematic = null;
	}

	public bool IsPlaying( )
	{
		return m_cinematic != null;
	}

	/// <summary>
	/// The end of the video ends the cinematic; until then the subtitle due at the video's time is
	/// picked, none when the subtitle option is off.
	/// </summary>
	public void Update( )
	{
		m_sound.Update();
		if( m_video.isPlaying == false )
		{
			Stop();
			return;
		}
		m_text = null;
		if( G.Game.m_subtitle == SUBTITLE.NONE )
			return;
		float time = (float)m_video.time;
		List<CinematicText> texts = m_cinematic.m_subtitles[G.Game.m_textLanguage];
		for( int i = 0; i < texts.Count; i ++ )
		{
			if( time >= texts[i].m_start && time < texts[i].m_end )
			{
				m_text = texts[i];
				break;
			}
		}
	}

	public void Draw( )
	{
		G.ClearFrame();
		Texture frame = m_video.texture;
		if( frame != null )
			G.Device.DrawFull( frame );
		if( m_text != null )
			G.GetFont().DrawWrapped( m_text.m_text, G.Game.m_subtitleColor, G.Game.m_viewRect.width, SubtitleMargin, true );
	}

	// The player skips the cinematic (InputManager lets it when m_isSkippable allows).
	public void Skip( )
	{
		Stop();
	}
}
