/// <summary>
/// A text in every language of the game (one string a language, in the order of Game.m_languages).
/// A text may hold several parts split by '|': a title keeps its variants there (m_sub picks the
/// one shown), a sentence its paragraphs (each with its own voice).
/// </summary>
public class Term
{
	private const char PartSeparator = '|';

	public string[] _630;
	public int m_sub;

	public Term()
	{
		// Languages with no text for this term keep an empty one.
		_630 = new string[G.Game.m_languages.Length];
		for( int i = 0; i < _630.Length; i ++ )
			_630[i] = string.Empty;
	}

	// The text in the text language; for a title, the variant m_sub picks (a variant past the last
	// one shows nothing).
	public string __482( )
	{
		string[] parts = __483();
		if( m_sub >= parts.Length )
			return string.Empty;
		return parts[m_sub];
	}

	// The paragraphs of the text in the text language.
	public string[] __483( )
	{
		return _630[G.Game.m_textLanguage].Split( PartSeparator );
	}
}
