using System.Collections.Generic;

/// <summary>
/// The voice files of a sentence: for each audio language, one name per paragraph.
/// </summary>
public class SentenceVoice
{
	public List<string>[] m_voices;

	public SentenceVoice( )
	{
		m_voices = new List<string>[G.Game.m_languages.Length];
		for( int i = 0; i < m_voices.Length; i ++ )
			m_voices[i] = new List<string>();
	}

	/// <summary>
	/// The voice of a paragraph in the audio language; empty when it has none.
	/// </summary>
	public string GetVoice( int index )
	{
		List<string> voices = m_voices[G.Game.m_audioLanguage];
		if( index >= voices.Count )
			return string.Empty;
		return voices[index];
	}
}
