using System.Collections.Generic;

/// <summary>
/// A cinematic as Game.LoadCinematic reads it: m_duration in seconds, two strings per language (m_videoFiles, m_soundFiles), the
/// subtitles per language (m_subtitles) and a flag (m_isSkippable).
/// </summary>
public class Cinematic
{
	public string m_uid;
	public string[] m_videoFiles;
	public string[] m_soundFiles;
	public List<CinematicText>[] m_subtitles;
	public float m_duration;
	public bool m_isSkippable;
}
