/// <summary>
/// A text in every language of the game (one string a language, in the order of Game.m_languages).
/// A text may hold several parts split by '|': a title keeps its variants there (m_sub picks the
/// one shown), a sentence its paragraphs (each with its own voice).
/// </summary>
public class Term
{
	private const char PartSeparator = '|';

	public string[] m_texts;
	public int m_sub;

	public Term()
	{
		// Languages with no text for this term keep an empty one.
		m_texts = new string[G.Game.m_languages.Length];
		for( int i = 0; i < m_texts.Length; i ++ )
			m_texts[i] = string.Empty;
	}

	// The text in the text language; for a title, the variant m_sub picks (a variant past the last
	// one shows nothing).
	public string GetText( )
	{
		string[] parts = GetParts();
		if( m_sub >= parts.Length )
			return string.Empty;
		return parts[m_sub];
	}

	// The paragraphs of the text in the text language.
	public string[] GetParts( )
	{
		return m_texts[G.Game.m_textLanguage].Split( PartSeparator );
	}
}
