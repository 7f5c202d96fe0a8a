/// <summary>
/// A node of a dialog's tree: a line a speaker says, or a choice (m_isChoice) the player may pick while
/// it is shown (m_isShown). Its children (m_children) follow it.
/// </summary>
public class Sentence
{
	public Sentence[] m_children;
	public Dialog m_dialog;
	public Sentence m_parent;
	public int m_index;

	public int m_id;
	public bool m_isChoice;
	// Shown at the start of a game.
	public bool m_shownAtStart;
	// Its sub-choice number: picking it makes it MenuDialog.m_subChoice.
	public int m_subChoice;
	// Ids of the choices hidden once it is said (null when none).
	public int[] m_idsToHide;
	// The dialog ends once it is said.
	public bool m_endsDialog;
	// The puzzle box that showChoice resolves when it shows it.
	public int m_onShow;
	// The box whose success shows it (Box.Resolve).
	public int m_onSuccess;
	public bool m_unusedFlag;
	// The name of the object that says it.
	public string m_speakerName;
	// A choice picked goes on without being said.
	public bool m_doNotSay;
	// A choice picked stays shown.
	public bool m_neverHide;
	// While its choices are shown the dialog can't be left.
	public bool m_isLocked;
	// The facing while it is said (-1 keeps the current one).
	public int m_direction;
	// The name of an object the speaker faces.
	public string m_faceTargetName;
	// The facing it gives is kept after the line.
	public bool m_keepDirection;
	// The speaking animation, and whether it stays after the line (m_keepTalkAnim).
	public string m_talkAnim;
	public bool m_keepTalkAnim;
	public string m_unusedString;
	// A paragraph picked at random each time.
	public bool m_randomParagraph;
	// Said once: afterwards the line is passed over.
	public bool m_sayOnce;

	public Term m_text;
	public Script m_script;
	public SentenceVoice m_voice;

	public bool m_isShown;
	public bool m_wasSaid;
	// The paragraph said next time.
	public int m_paragraph;

	/// <summary>
	/// This sentence or the first in its tree with the id.
	/// </summary>
	public Sentence FindSentence( int id )
	{
		if( m_id == id )
			return this;
		if( m_children == null )
			return null;
		for( int i = 0; i < m_children.Length; i ++ )
		{
			Sentence found = m_children[i].FindSentence( id );
			if( found != null )
				return found;
		}
		return null;
	}

	/// <summary>
	/// The number of its choices shown now.
	/// </summary>
	public int CountShownChoices( )
	{
		int count = 0;
		if( m_children == null )
			return count;
		for( int i = 0; i < m_children.Length; i ++ )
		{
			if( m_children[i].m_isChoice && m_children[i].m_isShown )
				count ++;
		}
		return count;
	}
}
