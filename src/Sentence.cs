/// <summary>
/// A node of a dialog's tree: a line a speaker says, or a choice (_35) the player may pick while
/// it is shown (_51). Its children (_4) follow it.
/// </summary>
public class Sentence
{
	public Sentence[] _4;
	public Dialog _31;
	public Sentence _32;
	public int _33;

	public int _34;
	public bool _35;
	// Shown at the start of a game.
	public bool _36;
	// Its sub-choice number: picking it makes it MenuDialog._349.
	public int _37;
	// Ids of the choices hidden once it is said (null when none).
	public int[] _38;
	// The dialog ends once it is said.
	public bool _39;
	// The puzzle box that showChoice resolves when it shows it.
	public int m_onShow;
	// The box whose success shows it (Box.__27).
	public int m_onSuccess;
	public bool _545;
	// The name of the object that says it.
	public string _40;
	// A choice picked goes on without being said.
	public bool m_doNotSay;
	// A choice picked stays shown.
	public bool m_neverHide;
	// While its choices are shown the dialog can't be left.
	public bool _250;
	// The facing while it is said (-1 keeps the current one).
	public int _41;
	// The name of an object the speaker faces.
	public string _42;
	// The facing it gives is kept after the line.
	public bool _43;
	// The speaking animation, and whether it stays after the line (_45).
	public string _44;
	public bool _45;
	public string _48;
	// A paragraph picked at random each time.
	public bool _46;
	// Said once: afterwards the line is passed over.
	public bool _47;

	public Term _8;
	public Script _50;
	public SentenceVoice _49;

	public bool _51;
	public bool _52;
	// The paragraph said next time.
	public int m_paragraph;

	/// <summary>
	/// This sentence or the first in its tree with the id.
	/// </summary>
	public Sentence __33( int id )
	{
		if( _34 == id )
			return this;
		if( _4 == null )
			return null;
		for( int i = 0; i < _4.Length; i ++ )
		{
			Sentence found = _4[i].__33( id );
			if( found != null )
				return found;
		}
		return null;
	}

	/// <summary>
	/// The number of its choices shown now.
	/// </summary>
	public int __41( )
	{
		int count = 0;
		if( _4 == null )
			return count;
		for( int i = 0; i < _4.Length; i ++ )
		{
			if( _4[i]._35 && _4[i]._51 )
				count ++;
		}
		return count;
	}
}
