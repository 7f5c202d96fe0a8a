using System.Collections.Generic;

/// <summary>
/// The dialog on: each sentence is said by its speaker, then what follows it comes, a line to
/// say or the choices the player picks from, until nothing is left or the dialog is left.
/// </summary>
public class MenuDialog : Menu
{
	// A click skips a page only once it has been up this long, so one click skips one page.
	private const float SkipDelay = 0.3f;

	public Dialog _31;
	// The speaker saying the current sentence, null while none speaks.
	public SceneObj _40;
	// The choices shown can't be left.
	public bool _250;
	// Dialogs started so far: a script that starts another dialog ends the flow of this one.
	public int _343;
	public Sentence _344;
	// The choices of _344 are offered.
	public bool _345;
	// The choice under the pointer, -1 when none.
	public int _346 = -1;
	// When the page being said came up.
	public float _348;
	// The sub-choice number of the last choice picked.
	public int _349;

	// The choices offered, their text lines, where these are drawn and the area of each choice.
	private List<Sentence> m_choices = new List<Sentence>();
	private List<string[]> m_choiceLines = new List<string[]>();
	private List<Point[]> m_choicePoints = new List<Point[]>();
	private List<Rectangle> m_choiceRects = new List<Rectangle>();

	public bool __23( )
	{
		return _31 != null;
	}

	public void __30( )
	{
		_31 = null;
		_40 = null;
		_250 = false;
		_343 = 0;
		_344 = null;
		_345 = false;
		_346 = -1;
		_348 = 0f;
		_349 = 0;
		m_choices.Clear();
		m_choiceLines.Clear();
		m_choicePoints.Clear();
		m_choiceRects.Clear();
	}

	/// <summary>
	/// Goes to a sentence. Entering it marks it said, sets the sub-choice number and hides a picked
	/// choice (unless it is never hidden), hides the choices it lists and runs its script; then its
	/// speaker says it when asked to. Without entering, the dialog only comes back to its choices.
	/// The root has no text and no script.
	/// </summary>
	public void Next( Sentence sentence, bool say, bool enter )
	{
		if( _31 == null )
			return;
		_344 = sentence;
		_345 = false;
		_346 = -1;
		bool isRoot = sentence._32 == null;
		if( enter && isRoot == false )
		{
			sentence._52 = true;
			if( sentence._35 )
			{
				_349 = sentence._37;
				if( sentence.m_neverHide == false )
					sentence._51 = false;
			}
			if( sentence._38 != null )
			{
				for( int i = 0; i < sentence._38.Length; i ++ )
					_31.__33( sentence._38[i] )._51 = false;
			}
			int dialogs = _343;
			sentence._50.__323();
			// The script may have ended this dialog or started another.
			if( _31 == null || _343 != dialogs )
				return;
		}
		if( say && isRoot == false )
		{
			_40 = Speaker( sentence );
			if( _40 != null )
			{
				sentence.m_paragraph = _40.StartSpeech( sentence, sentence.m_paragraph ) + 1;
				return;
			}
		}
		After( sentence, enter );
	}

	public void Quit( )
	{
		if( _31 == null )
			return;
		Dialog dialog = _31;
		if( _40 != null )
			_40.EndSpeech();
		_31 = null;
		_40 = null;
		_250 = false;
		_344 = null;
		_345 = false;
		_346 = -1;
		dialog._28.__323();
	}

	/// <summary>
	/// The speaker's pages advance on their own (SceneObj.Update); once the line is over what
	/// follows the sentence comes. While choices are offered the one under the pointer is marked.
	/// </summary>
	public override void Update( )
	{
		if( _31 == null )
			return;
		if( _40 != null )
		{
			if( _40.IsSpeaking() )
				return;
			_40 = null;
			After( _344, true );
			return;
		}
		if( _345 )
		{
			LayoutChoices();
			_346 = ChoiceAt( G.Game.m_screenX, G.Game.m_screenY );
		}
	}

	/// <summary>
	/// Draws the choices offered. The speaker's subtitles are the speech of an object of the scene
	/// (or of its voice), which the scene draws over itself (Scene.DrawOverlay), once a frame.
	/// </summary>
	public override void Draw( )
	{
		if( _31 == null || _345 == false )
			return;
		LayoutChoices();
		FontType font = G.GetFont();
		for( int i = 0; i < m_choices.Count; i ++ )
		{
			string[] lines = m_choiceLines[i];
			Point[] points = m_choicePoints[i];
			font.Draw( i == _346 ? G.Game.m_menuHoverColor : G.Game.m_menuTextColor, ref lines, ref points, 1.0f );
		}
	}

	/// <summary>
	/// A click while a line is said skips its page; while choices are offered it picks the one
	/// under it, or leaves the dialog on the exit icon when the choices may be left.
	/// </summary>
	public void __210( int x, int y )
	{
		if( _40 != null )
		{
			if( G.Game.m_time - _348 > SkipDelay )
				_40.NextSpeechPage();
			return;
		}
		if( _345 == false )
			return;
		if( G.Game.m_isSkipIconVisible && _250 == false && G.Game.m_slotRects[G.Game.m_slotRects.Length - 1].Contains( x, y ) )
		{
			Quit();
			return;
		}
		LayoutChoices();
		int index = ChoiceAt( x, y );
		if( index == -1 )
			return;
		Sentence choice = m_choices[index];
		Next( choice, choice.m_doNotSay == false, true );
	}

	/// <summary>
	/// What comes after a sentence: the end when it ends the dialog, else the first of its lines
	/// still to say, else its choices, else the choices above it; with none left the dialog ends.
	/// Lines are left out when the dialog only comes back to the sentence.
	/// </summary>
	private void After( Sentence sentence, bool withLines )
	{
		if( withLines )
		{
			if( sentence._39 )
			{
				Quit();
				return;
			}
			if( sentence._4 != null )
			{
				for( int i = 0; i < sentence._4.Length; i ++ )
				{
					Sentence line = sentence._4[i];
					if( line._35 == false && ( line._47 == false || line._52 == false ) )
					{
						Next( line, true, true );
						return;
					}
				}
			}
		}
		if( sentence.__41() > 0 )
		{
			_344 = sentence;
			_345 = true;
			_250 = sentence._250;
			_346 = -1;
			return;
		}
		if( sentence._32 == null )
		{
			Quit();
			return;
		}
		Next( sentence._32, false, false );
	}

	/// <summary>
	/// The object named by the sentence in the scene; otherwise a choice is said by the player and
	/// a line by the scene's voice, which has no object. No scene, no speaker.
	/// </summary>
	private SceneObj Speaker( Sentence sentence )
	{
		Scene scene = G.Game.GetCurrentScene();
		if( scene == null )
			return null;
		SceneObj speaker = scene.FindSceneObj( sentence._40 );
		if( speaker != null )
			return speaker;
		if( sentence._35 )
		{
			Player player = G.Game.GetCurrentPlayer();
			if( player != null && player._422 != null )
				return player._422;
		}
		return scene.m_speaker;
	}

	/// <summary>
	/// Wraps the text of each choice shown under _344 to the screen width less the side margins and
	/// stacks them, first on top, above the bottom margin.
	/// </summary>
	private void LayoutChoices( )
	{
		m_choices.Clear();
		m_choiceLines.Clear();
		m_choicePoints.Clear();
		m_choiceRects.Clear();

		FontType font = G.GetFont();
		int margin = font.m_spaceWidth;
		int width = G.Game.m_viewRect.width - margin * 2;
		List<List<Rectangle>> sizes = new List<List<Rectangle>>();
		int total = 0;
		for( int i = 0; i < _344._4.Length; i ++ )
		{
			Sentence choice = _344._4[i];
			if( choice._35 == false || choice._51 == false )
				continue;
			List<string> texts = new List<string>();
			List<int> wordCounts = new List<int>();
			List<Rectangle> lineSizes = new List<Rectangle>();
			List<Point> positions = new List<Point>();
			G.WrapText( texts, wordCounts, lineSizes, positions, choice._8.GetText(), font, width );
			m_choices.Add( choice );
			m_choiceLines.Add( texts.ToArray() );
			sizes.Add( lineSizes );
			for( int j = 0; j < lineSizes.Count; j ++ )
				total += lineSizes[j].height;
		}

		int y = G.Game.m_viewRect.height - margin - total;
		for( int i = 0; i < m_choices.Count; i ++ )
		{
			int top = y;
			Point[] points = new Point[sizes[i].Count];
			for( int j = 0; j < points.Length; j ++ )
			{
				points[j] = new Point( margin, y );
				y += sizes[i][j].height;
			}
			m_choicePoints.Add( points );
			m_choiceRects.Add( new Rectangle( margin, top, width, y - top ) );
		}
	}

	private int ChoiceAt( int x, int y )
	{
		for( int i = 0; i < m_choiceRects.Count; i ++ )
		{
			if( m_choiceRects[i].Contains( x, y ) )
				return i;
		}
		return -1;
	}
}
