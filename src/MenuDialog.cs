using System.Collections.Generic;

/// <summary>
/// The dialog on: each sentence is said by its speaker, then what follows it comes, a line to
/// say or the choices the player picks from, until nothing is left or the dialog is left.
/// </summary>
public class MenuDialog : Menu
{
	// A click skips a page only once it has been up this long, so one click skips one page.
	private const float SkipDelay = 0.3f;

	public Dialog m_dialog;
	// The speaker saying the current sentence, null while none speaks.
	public SceneObj m_speaker;
	// The choices shown can't be left.
	public bool m_isLocked;
	// Dialogs started so far: a script that starts another dialog ends the flow of this one.
	public int m_dialogsStarted;
	public Sentence m_sentence;
	// The choices of m_sentence are offered.
	public bool m_offersChoices;
	// The choice under the pointer, -1 when none.
	public int m_overChoice = -1;
	// When the page being said came up.
	public float m_pageTime;
	// The sub-choice number of the last choice picked.
	public int m_subChoice;

	// The choices offered, their text lines, where these are drawn and the area of each choice.
	private List<Sentence> m_choices = new List<Sentence>();
	private List<string[]> m_choiceLines = new List<string[]>();
	private List<Point[]> m_choicePoints = new List<Point[]>();
	private List<Rectangle> m_choiceRects = new List<Rectangle>();

	public bool IsOpen( )
	{
		return m_dialog != null;
	}

	public void Reset( )
	{
		m_dialog = null;
		m_speaker = null;
		m_isLocked = false;
		m_dialogsStarted = 0;
		m_sentence = null;
		m_offersChoices = false;
		m_overChoice = -1;
		m_pageTime = 0f;
		m_subChoice = 0;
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
		if( m_dialog == null )
			return;
		m_sentence = sentence;
		m_offersChoices = false;
		m_overChoice = -1;
		bool isRoot = sentence.m_parent == null;
		if( enter && isRoot == false )
		{
			sentence.m_wasSaid = true;
			if( sentence.m_isChoice )
			{
				m_subChoice = sentence.m_subChoice;
				if( sentence.m_neverHide == false )
					sentence.m_isShown = false;
			}
			if( sentence.m_idsToHide != null )
			{
				for( int i = 0; i < sentence.m_idsToHide.Length; i ++ )
					m_dialog.FindSentence( sentence.m_idsToHide[i] ).m_isShown = false;
			}
			int dialogs = m_dialogsStarted;
			sentence.m_script.Run();
			// The script may have ended this dialog or started another.
			if( m_dialog == null || m_dialogsStarted != dialogs )
				return;
		}
		if( say && isRoot == false )
		{
			m_speaker = Speaker( sentence );
			if( m_speaker != null )
			{
				sentence.m_paragraph = m_speaker.StartSpeech( sentence, sentence.m_paragraph ) + 1;
				return;
			}
		}
		After( sentence, enter );
	}

	public void Quit( )
	{
		if( m_dialog == null )
			return;
		Dialog dialog = m_dialog;
		if( m_speaker != null )
			m_speaker.EndSpeech();
		m_dialog = null;
		m_speaker = null;
		m_isLocked = false;
		m_sentence = null;
		m_offersChoices = false;
		m_overChoice = -1;
		dialog.m_onEnd.Run();
	}

	/// <summary>
	/// The speaker's pages advance on their own (SceneObj.Update); once the line is over what
	/// follows the sentence comes. While choices are offered the one under the pointer is marked.
	/// </summary>
	public override void Update( )
	{
		if( m_dialog == null )
			return;
		if( m_speaker != null )
		{
			if( m_speaker.IsSpeaking() )
				return;
			m_speaker = null;
			After( m_sentence, true );
			return;
		}
		if( m_offersChoices )
		{
			LayoutChoices();
			m_overChoice = ChoiceAt( G.Game.m_screenX, G.Game.m_screenY );
		}
	}

	/// <summary>
	/// Draws the choices offered. The speaker's subtitles are the speech of an object of the scene
	/// (or of its voice), which the scene draws over itself (Scene.DrawOverlay), once a frame.
	/// </summary>
	public override void Draw( )
	{
		if( m_dialog == null || m_offersChoices == false )
			return;
		LayoutChoices();
		FontType font = G.GetFont();
		for( int i = 0; i < m_choices.Count; i ++ )
		{
			string[] lines = m_choiceLines[i];
			Point[] points = m_choicePoints[i];
			font.Draw( i == m_overChoice ? G.Game.m_menuHoverColor : G.Game.m_menuTextColor, ref lines, ref points, 1.0f );
		}
	}

	/// <summary>
	/// A click while a line is said skips its page; while choices are offered it picks the one
	/// under it, or leaves the dialog on the exit icon when the choices may be left.
	/// </summary>
	public void Click( int x, int y )
	{
		if( m_speaker != null )
		{
			if( G.Game.m_time - m_pageTime > SkipDelay )
				m_speaker.NextSpeechPage();
			return;
		}
		if( m_offersChoices == false )
			return;
		if( G.Game.m_isSkipIconVisible && m_isLocked == false && G.Game.m_slotRects[G.Game.m_slotRects.Length - 1].Contains( x, y ) )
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
			if( sentence.m_endsDialog )
			{
				Quit();
				return;
			}
			if( sentence.m_children != null )
			{
				for( int i = 0; i < sentence.m_children.Length; i ++ )
				{
					Sentence line = sentence.m_children[i];
					if( line.m_isChoice == false && ( line.m_sayOnce == false || line.m_wasSaid == false ) )
					{
						Next( line, true, true );
						return;
					}
				}
			}
		}
		if( sentence.CountShownChoices() > 0 )
		{
			m_sentence = sentence;
			m_offersChoices = true;
			m_isLocked = sentence.m_isLocked;
			m_overChoice = -1;
			return;
		}
		if( sentence.m_parent == null )
		{
			Quit();
			return;
		}
		Next( sentence.m_parent, false, false );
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
		SceneObj speaker = scene.FindSceneObj( sentence.m_speakerName );
		if( speaker != null )
			return speaker;
		if( sentence.m_isChoice )
		{
			Player player = G.Game.GetCurrentPlayer();
			if( player != null && player.m_sceneObj != null )
				return player.m_sceneObj;
		}
		return scene.m_speaker;
	}

	/// <summary>
	/// Wraps the text of each choice shown under m_sentence to the screen width less the side margins and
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
		for( int i = 0; i < m_sentence.m_children.Length; i ++ )
		{
			Sentence choice = m_sentence.m_children[i];
			if( choice.m_isChoice == false || choice.m_isShown == false )
				continue;
			List<string> texts = new List<string>();
			List<int> wordCounts = new List<int>();
			List<Rectangle> lineSizes = new List<Rectangle>();
			List<Point> positions = new List<Point>();
			G.WrapText( texts, wordCounts, lineSizes, positions, choice.m_text.GetText(), font, width );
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
