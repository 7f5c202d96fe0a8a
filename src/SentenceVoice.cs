using System.Collections.Generic;

/// <summary>
/// The voice files of a sentence: for each audio language, one name per paragraph.
/// </summary>
public class SentenceVoice
{
	public List<string>[] _53;

	public SentenceVoice( )
	{
		_53 = new List<string>[G.Game.m_languages.Length];
		for( int i = 0; i < _53.Length; i ++ )
			_53[i] = new List<string>();
	}

	/// <summary>
	/// The voice of a paragraph in the audio language; empty when it has none.
	/// </summary>
	public string __49( int index )
	{
		List<string> voices = _53[G.Game.m_audioLanguage];
		if( index >= voices.Count )
			return string.Empty;
		return voices[index];
	}
}
