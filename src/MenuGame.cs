using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's menu. It shows a page (m_page) of entries laid out as rows on the view, each labelled
/// with a menu term of the game (m_terms); a click on an entry does what it says with what the game
/// has: new game from a preset, continue, save, the options (kept in the settings file), quit. The
/// icon m_cornerIcon in the top corner leaves the page, as the escape key does.
/// </summary>
public class MenuGame : Menu
{
	// Pages: 0 closed; the menu; the options; the new game and continue pages, which show the
	// game's pictures for them (Game.m_startPictures) and open first when the game starts (Game.LoadGameData).
	private const int PageMenu = 1;
	private const int PageOptions = 2;
	private const int PageNewGame = 8;
	private const int PageContinue = 9;

	// The game's menu terms (m_terms), by position.
	private const int TermResume = 0;
	private const int TermNewGame = 1;
	private const int TermContinue = 2;
	private const int TermSave = 3;
	private const int TermOptions = 4;
	private const int TermQuit = 5;
	private const int TermBack = 6;
	private const int TermTextLanguage = 7;
	private const int TermAudioLanguage = 8;
	private const int TermSubtitle = 9;
	private const int TermSound = 10;
	private const int TermVoice = 11;
	private const int TermSong = 12;
	private const int TermFont = 13;
	private const int TermIcon = 14;
	private const int TermQuality = 15;
	private const int TermResolution = 16;

	// The sizes Game.ApplyFontSize (font) and Game.ApplyIconSize (icons) know.
	private const int FontSizes = 10;
	private const int IconSizes = 6;

	// A row of the page is this part of the view's height.
	private const int RowsPerView = 14;

	private enum ACTION
	{
		BACK,
		RESUME,
		NEW_GAME,
		PRESET,
		CONTINUE,
		SAVE,
		OPTIONS,
		QUIT,
		TEXT_LANGUAGE,
		AUDIO_LANGUAGE,
		SUBTITLE,
		SOUND,
		VOICE,
		SONG,
		FONT,
		ICON,
		QUALITY,
		RESOLUTION
	}

	private class Entry
	{
		public ACTION m_action;
		// The preset a PRESET entry starts.
		public int m_preset;
		public string m_text;
		public Rectangle m_rect;
	}

	public int m_page;
	public List<Term> m_terms = new List<Term>();
	// No game stands behind the menu, so it can't be closed.
	public bool m_noGame;
	// The entries are laid out for the page and the screen (Game.ApplyResolution clears it).
	public bool m_isLaidOut;
	public Sprite m_cornerIcon;

	// Saving is not offered (the game's interface is not available).
	private bool m_noSave;
	// Leaving a page closes the menu rather than going back to the menu page.
	private bool m_exitMenu;
	private List<Entry> m_entries = new List<Entry>();
	// The entry under the pointer, -1 when none.
	private int m_over = -1;

	public void Show( int page, bool exitPop, bool noSave, bool exitMenu )
	{
		m_noGame = exitPop;
		// Only a menu opening over the game decides it: while the menu is open the game's
		// interface reads as unavailable.
		if( m_page == 0 )
			m_noSave = noSave;
		m_exitMenu = exitMenu;
		Open( page );
	}

	public void Close( )
	{
		m_page = 0;
		m_entries.Clear();
		m_over = -1;
	}

	public bool IsOpen( )
	{
		return m_page != 0;
	}

	// The cursor is drawn over the menu while the mouse is in use.
	public bool ShowsCursor( )
	{
		return G.IsTouchMode == false;
	}

	public override void Update( )
	{
		Layout();
		m_over = EntryAt( G.Game.m_screenX, G.Game.m_screenY );
	}

	/// <summary>
	/// The page's picture (or the menu's background), the entries, the one under the pointer
	/// highlighted, and the corner icon when the page can be left.
	/// </summary>
	public override void Draw( )
	{
		Layout();
		G.ClearFrame();
		G.Device.Draw( Background().m_material, G.Game.m_viewRect, 1.0f );
		FontType font = G.GetFont();
		for( int i = 0; i < m_entries.Count; i ++ )
		{
			Entry entry = m_entries[i];
			if( i == m_over )
				G.Device.Draw( G.Game.m_menuHighlightSprite.m_material, entry.m_rect, 1.0f );
			Point size = font.MeasureText( entry.m_text );
			int x = entry.m_rect.x + ( entry.m_rect.width - size.x ) / 2;
			int y = entry.m_rect.y + ( entry.m_rect.height - size.y ) / 2;
			font.Draw( entry.m_text, x, y, i == m_over ? G.Game.m_menuHoverColor : G.Game.m_menuTextColor, 1.0f );
		}
		if( CanLeave() )
			G.Device.Draw( m_cornerIcon.m_material, CornerRect(), 1.0f );
	}

	public void Click( int x, int y )
	{
		Layout();
		if( CanLeave() && CornerRect().Contains( x, y ) )
		{
			Back();
			return;
		}
		int index = EntryAt( x, y );
		if( index != -1 )
			Do( m_entries[index] );
	}

	private void Open( int page )
	{
		m_page = page;
		m_isLaidOut = false;
		m_over = -1;
	}

	// The menu page can be left only when a game stands behind it.
	private bool CanLeave( )
	{
		return m_page != PageMenu || m_noGame == false;
	}

	private void Back( )
	{
		if( m_noGame == false && ( m_page == PageMenu || m_exitMenu ) )
			Close();
		else
			Open( PageMenu );
	}

	private Rectangle CornerRect( )
	{
		return G.Game.m_slotRects[G.Game.m_slotRects.Length - 1];
	}

	private Sprite Background( )
	{
		if( m_page == PageNewGame && G.Game.m_startPictures[0] != null )
			return G.Game.m_startPictures[0];
		if( m_page == PageContinue && G.Game.m_startPictures[1] != null )
			return G.Game.m_startPictures[1];
		return G.Game.m_menuBackgroundSprite;
	}

	private string Text( int term )
	{
		if( term >= m_terms.Count )
			return string.Empty;
		return m_terms[term].GetText();
	}

	// The presets that have a saved game to start from (Game.LoadGameData sets the others to 0).
	private List<int> Presets( )
	{
		List<int> presets = new List<int>();
		for( int i = 0; i < G.Game.m_presetCount; i ++ )
		{
			if( G.Game.m_presetValues[i] != 0 )
				presets.Add( i );
		}
		return presets;
	}

	private void Add( ACTION action, string text )
	{
		Entry entry = new Entry();
		entry.m_action = action;
		entry.m_text = text;
		m_entries.Add( entry );
	}

	/// <summary>
	/// Makes the entries of the page, in the view's terms of the moment, and stacks them as rows
	/// across the middle two thirds of the view, centred from top to bottom.
	/// </summary>
	private void Layout( )
	{
		if( m_isLaidOut )
			return;
		m_isLaidOut = true;
		m_entries.Clear();
		Game game = G.Game;
		switch( m_page )
		{
		case PageMenu:
			if( m_noGame == false )
				Add( ACTION.RESUME, Text( TermResume ) );
			Add( ACTION.NEW_GAME, Text( TermNewGame ) );
			if( G.SaveExists( 0 ) )
				Add( ACTION.CONTINUE, Text( TermContinue ) );
			if( m_noGame == false && m_noSave == false && game.m_isSaveMenuLocked == false )
				Add( ACTION.SAVE, Text( TermSave ) );
			Add( ACTION.OPTIONS, Text( TermOptions ) );
			Add( ACTION.QUIT, Text( TermQuit ) );
			break;
		case PageOptions:
			Add( ACTION.TEXT_LANGUAGE, Text( TermTextLanguage ) + " " + game.GetTextLanguageTitle() );
			Add( ACTION.AUDIO_LANGUAGE, Text( TermAudioLanguage ) + " " + game.GetAudioLanguageTitle() );
			Add( ACTION.SUBTITLE, Text( TermSubtitle ) + " " + game.GetSubtitleModeTitle() );
			Add( ACTION.SOUND, Text( TermSound ) + " " + game.m_soundVolume.ToString() );
			Add( ACTION.VOICE, Text( TermVoice ) + " " + game.m_voiceVolume.ToString() );
			Add( ACTION.SONG, Text( TermSong ) + " " + game.m_songVolume.ToString() );
			Add( ACTION.FONT, Text( TermFont ) + " " + game.m_fontSize.ToString() );
			Add( ACTION.ICON, Text( TermIcon ) + " " + game.m_iconSize.ToString() );
			// A game made for low graphics stays low.
			if( game.m_isLowGraphics == false )
				Add( ACTION.QUALITY, Text( TermQuality ) + " " + game.GetQualityTitle() );
			if( G.IsHandheld() && game.m_resolutionIndex != -1 )
				Add( ACTION.RESOLUTION, Text( TermResolution ) + " " + game.m_resolutions[game.m_resolutionIndex] );
			Add( ACTION.BACK, Text( TermBack ) );
			break;
		case PageNewGame:
			List<int> presets = Presets();
			for( int i = 0; i < presets.Count; i ++ )
			{
				// Several presets are told apart by their number.
				Add( ACTION.PRESET, presets.Count == 1 ? Text( TermNewGame ) : Text( TermNewGame ) + " " + ( i + 1 ).ToString() );
				m_entries[m_entries.Count - 1].m_preset = presets[i];
			}
			Add( ACTION.BACK, Text( TermBack ) );
			break;
		case PageContinue:
			if( G.SaveExists( 0 ) )
				Add( ACTION.CONTINUE, Text( TermContinue ) );
			Add( ACTION.NEW_GAME, Text( TermNewGame ) );
			Add( ACTION.BACK, Text( TermBack ) );
			break;
		}

		int rowHeight = game.m_viewRect.height / RowsPerView;
		int width = game.m_viewRect.width * 2 / 3;
		int x = ( game.m_viewRect.width - width ) / 2;
		int y = ( game.m_viewRect.height - rowHeight * m_entries.Count ) / 2;
		for( int i = 0; i < m_entries.Count; i ++ )
		{
			m_entries[i].m_rect = new Rectangle( x, y, width, rowHeight );
			y += rowHeight;
		}
	}

	private int EntryAt( int x, int y )
	{
		for( int i = 0; i < m_entries.Count; i ++ )
		{
			if( m_entries[i].m_rect.Contains( x, y ) )
				return i;
		}
		return -1;
	}

	// A game that loaded leaves the menu; one that failed has already been reset (Game.Restore), so
	// no game stands behind the menu any more.
	private void Started( bool loaded )
	{
		if( loaded )
			Close();
		else
		{
			m_noGame = true;
			Open( PageMenu );
		}
	}

	// An option changed: it is kept in the settings file and the page shows it.
	private void Keep( )
	{
		G.Game.SaveSettings();
		m_isLaidOut = false;
	}

	private void Do( Entry entry )
	{
		Game game = G.Game;
		switch( entry.m_action )
		{
		case ACTION.BACK:
			Back();
			break;
		case ACTION.RESUME:
			Close();
			break;
		case ACTION.NEW_GAME:
			// With one preset the new game starts at once; with more the player picks one.
			List<int> presets = Presets();
			if( presets.Count == 1 )
				Started( game.Restore( presets[0], true ) );
			else
				Open( PageNewGame );
			break;
		case ACTION.PRESET:
			Started( game.Restore( entry.m_preset, true ) );
			break;
		case ACTION.CONTINUE:
			Started( game.Restore( 0 ) );
			break;
		case ACTION.SAVE:
			if( game.Save( 0 ) )
				Close();
			break;
		case ACTION.OPTIONS:
			Open( PageOptions );
			break;
		case ACTION.QUIT:
			Application.Quit();
			break;
		case ACTION.TEXT_LANGUAGE:
			game.m_textLanguage = ( game.m_textLanguage + 1 ) % game.m_languages.Length;
			game.ReloadFontTextures();
			Keep();
			break;
		case ACTION.AUDIO_LANGUAGE:
			game.m_audioLanguage = ( game.m_audioLanguage + 1 ) % game.m_languages.Length;
			Keep();
			break;
		case ACTION.SUBTITLE:
			game.m_subtitle = (SUBTITLE)( ( (int)game.m_subtitle + 1 ) % Enum.GetValues( typeof( SUBTITLE ) ).Length );
			Keep();
			break;
		case ACTION.SOUND:
			game.m_soundVolume = ( game.m_soundVolume + 1 ) % ( Sound.VolumeSteps + 1 );
			Keep();
			break;
		case ACTION.VOICE:
			game.m_voiceVolume = ( game.m_voiceVolume + 1 ) % ( Sound.VolumeSteps + 1 );
			Keep();
			break;
		case ACTION.SONG:
			game.m_songVolume = ( game.m_songVolume + 1 ) % ( Sound.VolumeSteps + 1 );
			Keep();
			break;
		case ACTION.FONT:
			game.m_fontSize = ( game.m_fontSize + 1 ) % FontSizes;
			game.ApplyFontSize();
			Keep();
			break;
		case ACTION.ICON:
			game.m_iconSize = ( game.m_iconSize + 1 ) % IconSizes;
			game.ApplyIconSize();
			game.LayoutInventory( null );
			Keep();
			break;
		case ACTION.QUALITY:
			game.m_quality = game.IsHighQuality() ? QUALITY.LOW : QUALITY.HIGH;
			// As the settings are read (Game.LoadSettings): quality 0 runs at G.HighFrameRate, any other at G.LowFrameRate.
			Application.targetFrameRate = game.m_quality == QUALITY.HIGH ? G.HighFrameRate : G.LowFrameRate;
			Keep();
			break;
		case ACTION.RESOLUTION:
			game.m_resolutionIndex = ( game.m_resolutionIndex + 1 ) % game.m_resolutions.Count;
			game.ApplyResolution();
			Keep();
			break;
		}
	}
}
