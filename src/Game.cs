/*
 * Holds one loaded adventure's content and running state, and drives loading, per-frame update,
 * drawing and save/restore. Init must run first; Load then reads the color filter table, calls
 * LoadGameData to parse the game data file strictly in stream order, and finishes with Reset and
 * ApplyResolution. Entries live in arrays and in case-insensitive uid dictionaries that the
 * loaders query while reading, so most references resolve only to entries read earlier. Update
 * advances time, audio, input and the active mode, while Draw paints every layer and also advances
 * the fade, shake and music-fade timers. Save and Restore share one field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Game
{
	/// <summary>
	/// Indexed by the SHADER value cast to int; Init fills eight slots and GetShader reads them
	/// back, so a SHADER value of 8 or more falls outside the array.
	/// </summary>
	public Shader[] m_shaders;
	public RenderTexture m_renderTarget;
	/// <summary>
	/// Distinct "width*height" strings; m_resolutionIndex points into this list, and
	/// ApplyResolution splits the chosen entry back on '*'.
	/// </summary>
	public List<string> m_resolutions = new List<string>();
	public InputManager m_input;
	public bool m_isCursorEnabled = true;
	public bool m_isSpeechTextEnabled = true;
	public MenuGame m_menuGame = new MenuGame();
	public MenuDialog m_menuDialog = new MenuDialog();
	public CinematicPlayer m_cinematicPlayer = new CinematicPlayer();

	public QUALITY m_quality;
	/// <summary>
	/// Indices into m_languages and its parallel arrays; LoadGameData sets all three from the
	/// file's default or the system language, then LoadSettings may override the text and audio
	/// ones.
	/// </summary>
	public int m_defaultLanguage;
	public int m_textLanguage;
	public int m_audioLanguage;
	public SUBTITLE m_subtitle = SUBTITLE.FAST;
	public int m_soundVolume = 8;
	public int m_voiceVolume = 8;
	public int m_songVolume = 8;
	/// <summary>
	/// These sizes are small indices rather than sizes: ApplyFontSize turns m_fontSize into
	/// m_fontScale and ApplyIconSize turns m_iconSize into pixels, so the initial 4 gives scale 1.2
	/// and the initial 2 gives 160-pixel icons.
	/// </summary>
	public int m_fontSize = 4;
	public int m_iconSize = 2;
	public bool m_isFullscreen;
	/// <summary>
	/// -1 means no list entry matched the device size; ApplyResolution then keeps the current
	/// G.ScreenRect size.
	/// </summary>
	public int m_resolutionIndex = -1;
	/// <summary>
	/// Pointer position in scene coordinates, used by Draw for label, object and door hit tests;
	/// m_screenX and m_screenY below serve the inventory item and party slot tests.
	/// </summary>
	public int m_sceneX;
	public int m_sceneY;
	public int m_screenX;
	public int m_screenY;
	public Sprite m_cursorSprite;
	public Sprite m_cursorOverSprite;
	public Sprite m_cursorDoorSprite;
	public Sprite m_cursorInactiveSprite;
	public Sprite m_inventoryBarSprite;
	public Sprite m_itemSlotSprite;
	public Sprite m_partySlotSprite;
	public Sprite m_menuSlotSprite;
	public Sprite m_leftArrowSprite;
	public Sprite m_leftArrowOffSprite;
	public Sprite m_rightArrowSprite;
	public Sprite m_rightArrowOffSprite;
	public Sprite m_inventoryIconSprite;
	public Sprite m_skipIconSprite;
	public Sprite m_walkMarkSprite;
	/// <summary>
	/// Two optional start pictures, each with a byte value; after loading, which of them is
	/// non-null decides the first menu page shown.
	/// </summary>
	public Sprite[] m_startPictures = new Sprite[2];
	public float[] m_startPictureValues = new float[2];
	public Sprite m_unusedSprite;
	public Sprite m_menuHighlightSprite;
	public Sprite m_menuBackgroundSprite;
	public RATIOMODE m_ratioMode;
	public bool m_unusedHeaderFlag;
	/// <summary>
	/// Read from the game data file; m_designRatio is its width over height, and m_viewRect starts
	/// equal to it before ApplyResolution adjusts its width.
	/// </summary>
	public Rectangle m_designRect;
	public string m_gameName;
	public bool m_saveFlag;
	public int m_saveId;
	public float m_designRatio;
	/// <summary>
	/// View size in design units, used for inventory layout and full-view drawing; G.ViewRect holds
	/// the matching area in screen pixels.
	/// </summary>
	public Rectangle m_viewRect;
	public float m_viewRatio;
	public int m_iconWidth;
	public int m_iconHeight;
	/// <summary>
	/// Filled by LayoutInventory: left arrow at 0, then item slots, the right arrow, party slots, a
	/// menu slot at Length-2 and a corner slot at Length-1.
	/// </summary>
	public Rectangle[] m_slotRects;
	public int m_itemSlotCount;
	public Player[] m_party = new Player[0];
	/// <summary>
	/// Slot indices of the scroll arrows; Draw compares each slot index with these to pick the
	/// arrow sprites.
	/// </summary>
	public int m_leftArrowSlot;
	public int m_rightArrowSlot;
	public Color m_textColor = new Color(1f, 1f, 1f);
	public Color m_unusedColor;
	public Color m_doorTextColor;
	public Color m_menuTextColor;
	public Color m_menuHoverColor;
	public Color m_subtitleColor;
	public Texture2D m_colorFilterTexture;
	/// <summary>
	/// Maps a filter name to its texture row: "Grayscale" is row 0 and each line of
	/// Texts/ColorFilter takes its line index plus 1.
	/// </summary>
	public Dictionary<string, int> m_colorFilterRowByName;
	public float m_fontScale;
	public bool m_isEarlyAccess;
	public bool m_isStraightAlpha;
	public bool m_isDebug;
	public bool m_isLowGraphics;
	/// <summary>
	/// m_languages, m_alphabets and m_cjkFonts are parallel arrays of equal length, all sized from
	/// one count byte in LoadGameData.
	/// </summary>
	public string[] m_languages;
	public Localization.ALPHABET[] m_alphabets;
	public FontType m_latinFont;
	public FontType m_cyrillicFont;
	public FontType[] m_cjkFonts;
	public bool m_shuffleSentences;
	public bool m_unusedOptionFlag1;
	public string m_unusedOptionText;
	public bool m_unusedOptionFlag2;
	public bool m_isCornerSlotOnLeft;
	public bool m_isInventoryIconVisibleAtStart;
	public bool m_isCommandTextHidden;
	public bool m_isSkipIconVisible;
	public bool m_unusedOptionFlag3;
	/// <summary>
	/// Parallel arrays of m_presetCount entries; a preset whose embedded save is empty gets value
	/// 0.
	/// </summary>
	public int m_presetCount;
	public int[] m_presetValues;
	public Sprite[] m_presetSprites;
	public Sprite[] m_presetSecondSprites;
	public bool m_hasAchievements;
	public Scenario m_scenario;
	public Scene[] m_scenes;
	/// <summary>
	/// Uid dictionaries use OrdinalIgnoreCase, so "S_Hall" and "s_hall" are one uid; a second entry
	/// with an equal uid makes Dictionary.Add throw during LoadEntries.
	/// </summary>
	public Dictionary<string, Scene> m_sceneByUid;
	public Obj[] m_objs;
	public Dictionary<string, Obj> m_objByUid;
	public Dialog[] m_dialogs;
	public Dictionary<string,Dialog> m_dialogByUid;
	public Cinematic[] m_cinematics;
	public Dictionary<string,Cinematic> m_cinematicByUid;
	public Player[] m_players;
	public Dictionary<string,Player> m_playerByUid;
	public Effect[] m_effects;
	public Dictionary<string,Effect> m_effectByUid;
	/// <summary>
	/// Filled from the sound list at the end of LoadGameData; lookups ignore case.
	/// </summary>
	public Dictionary<string,Sound> m_soundByName = new Dictionary<string,Sound> (StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Created in LoadGameData, emptied by Reset and refilled by Restore; Save writes each value's
	/// m_name and m_value.
	/// </summary>
	public Dictionary<string,Variable> m_variableByName;
	/// <summary>
	/// Every sentence with a non-zero m_onSuccess is appended here while dialogs load; LoadGameData
	/// creates the list just before the scenario and entries are read so LoadSentence can add to
	/// it.
	/// </summary>
	public List<Sentence> m_onSuccessSentences;

	public bool m_isPaused;
	/// <summary>
	/// Scene and player indices use -1 for none; player index 0 is the entry LoadEntries creates
	/// itself, and SwitchPlayer only searches from 1.
	/// </summary>
	public int m_sceneIndex = -1;
	public int m_previousSceneIndex = -1;
	public int m_playerIndex = -1;
	/// <summary>
	/// Taken items waiting to fly, or flying, toward the corner slot; Draw starts them one after
	/// another and removes each when it arrives.
	/// </summary>
	public List<Taker> m_takers = new List<Taker>();
	/// <summary>
	/// Consumed by fade step 2 in Draw: when m_fadeSwitchesScene is set it calls ChangeScene with
	/// m_fadeName and the two event flags and may restore the player's remembered position;
	/// otherwise m_fadeName is sent with the ENTER and EXIT events.
	/// </summary>
	public string m_fadeName = string.Empty;
	public bool m_fadeSwitchesScene;
	public bool m_fadeCallsEnterExitEvents = true;
	public bool m_fadeCallsSwitchEvent;
	public bool m_fadeRestoresPosition;
	/// <summary>
	/// Inventory item attached to the cursor; cleared when that object is hidden through
	/// SetObjVisible, when OpenMenu opens the menu, and when a dialog starts or quits.
	/// </summary>
	public Obj m_heldItem;
	public bool m_isCursorVisible;
	public bool m_isInventoryIconVisible;
	public bool m_isLocked;
	public bool m_isSaveMenuLocked;
	public bool m_isInventoryLocked;
	public bool m_isAnimationLocked;
	/// <summary>
	/// Centre of the corner slot, computed by LayoutInventory; takers fly toward this point.
	/// </summary>
	public int m_takeTargetX;
	public int m_takeTargetY;
	public string m_shakeName = string.Empty;
	/// <summary>
	/// -1 means no command text is fading; otherwise seconds since the last hovered text
	/// disappeared.
	/// </summary>
	public float m_commandFadeElapsed = -1f;
	public string m_lastCommandText = string.Empty;
	public Color m_lastCommandColor;
	public List<Sound> m_playingSounds = new List<Sound>();
	public int m_optionNewgame;
	public bool m_unusedFlag;
	/// <summary>
	/// Fade step: 0 for none, 1 to 4 as walked through in Draw; the duration fields below set how
	/// long steps 1, 3 and 4 last.
	/// </summary>
	public int m_fade;
	public float m_fadeDarkenDuration;
	public float m_fadeBlackDuration;
	public float m_fadeClearDuration;
	public float m_fadeElapsed;
	/// <summary>
	/// 0 means no shake; Draw offsets the frame vertically when it is 1 and horizontally for any
	/// other non-zero value.
	/// </summary>
	public int m_shake;
	public float m_shakeDuration;
	public float m_shakeStartAmplitude;
	public float m_shakeEndAmplitude;
	public float m_shakeElapsed;
	
	public Sound m_music;
	public Sound m_secondMusic;
	/// <summary>
	/// 0 for no fade, 1 for fading then stopping (StopMusic), 2 for fading to a new volume
	/// (SetMusicVolume); Draw advances the fade each frame.
	/// </summary>
	public int m_musicFadeMode;
	public float m_musicFadeElapsed;
	public float m_musicFadeDuration;
	public float m_musicFadeFrom;
	public float m_musicFadeTo;
	/// <summary>
	/// m_voice is the single voice Sound that PlayVoice renames and plays; StopVoice and Update act
	/// on m_playingVoice instead.
	/// </summary>
	public Sound m_voice;
	public Sound m_playingVoice;

	/// <summary>
	/// Read by Update, Save, StopMusic, SetMusicVolume and the music fade in Draw; m_music and
	/// m_secondMusic are the looping Sound objects Init creates.
	/// </summary>
	public Sound m_playingMusic;
	public Sound m_otherMusic;
	public bool m_isInventoryOpen;
	/// <summary>
	/// Set only while FireTouchEvent, FireUseEvent or FireGiveEvent dispatch, and null again once
	/// they return.
	/// </summary>
	public SubObj m_eventSubObj;
	public string m_debugText = string.Empty;
	/// <summary>
	/// Set by LoadPlayer when any player uses a router; LoadScene reads it while building cell
	/// sheets and GetRouter checks it, so it affects only scenes read after such a player entry.
	/// </summary>
	public bool m_needDoors;

	/// <summary>
	/// Game clock in seconds, advanced by the capped m_deltaTime at the top of every Update, paused
	/// frames included.
	/// </summary>
	public float m_time;
	public float m_deltaTime;

	public Game()
	{
	}

	/// <summary>
	/// Must run before Load: it creates the Sound objects, the InputManager, the shaders and the
	/// resolution list that ApplyResolution reads.
	/// </summary>
	public void Init( )
	{
		m_resolutionIndex = -1;
		m_isFullscreen = G.IsDeviceFullScreen;
		m_resolutions.Clear();
		// On mobile the only choice is the device's own size, always fullscreen.
		if( G.IsMobile() )
		{
			m_resolutions.Add( G.DeviceWidth.ToString() + "*" + G.DeviceHeight.ToString() );
			m_resolutionIndex = 0;
			m_isFullscreen = true;
		}
		else
		{
			// Screen.resolutions can list one size several times, for example at different refresh
			// rates, so IndexOf keeps each "width*height" once: 1920x1080 at 60 Hz and at 144 Hz
			// yield a single "1920*1080". m_resolutionIndex ends on the entry equal to the device
			// size.
			Resolution[] resolutions = Screen.resolutions;
			for( int i = 0; i < resolutions.Length; i ++ )
			{
				string resolution = resolutions[i].width.ToString() + "*" + resolutions[i].height.ToString();
				if( m_resolutions.IndexOf( resolution ) == -1 )
				{
					m_resolutions.Add( resolution );
					if( resolutions[i].width == G.DeviceWidth && resolutions[i].height == G.DeviceHeight )
						m_resolutionIndex = m_resolutions.Count - 1;
				}
			}
		}

		m_time = 0;
		m_deltaTime = 0;
		
		m_cinematicPlayer.Init();

		m_input = new InputManager();

		m_voice = new Sound( Sound.TYPE.VOICE );

		// Both music Sounds loop; voices do not.
		m_music = new Sound( Sound.TYPE.MUSIC );
		m_music.m_isLooping = true;
		
		m_secondMusic = new Sound( Sound.TYPE.MUSIC );
		m_secondMusic.m_isLooping = true;
		
		// Shader.Find returns null for a name not included in the build, and GetShader then hands
		// back that null.
		m_shaders = new Shader[8];
		m_shaders[(int)(SHADER.ALPHA_PREMULTIPLIED)] = Shader.Find("AGE/AlphaPre");
		m_shaders[(int)(SHADER.ALPHA_POSTMULTIPLIED)] = Shader.Find("AGE/AlphaPost");
		m_shaders[(int)(SHADER.COLOR_FILTER)] = Shader.Find("AGE/ColorFilter");
		m_shaders[(int)(SHADER.FADE)] = Shader.Find("AGE/Fade");
		m_shaders[(int)(SHADER.GRAYSCALE)] = Shader.Find("AGE/Grayscale");
		m_shaders[(int)(SHADER.OPAQUE)] = Shader.Find("AGE/Opaque");
		m_shaders[(int)(SHADER.TEXT)] = Shader.Find("AGE/Text");
		m_shaders[(int)(SHADER.BLEND_SOFTLIGHT)] = Shader.Find("AGE/BlendSoftLight");
	}

	/// <summary>
	/// Order matters: LoadGameData fills the entity arrays and m_variableByName that Reset walks,
	/// and ApplyResolution needs m_designRect, m_scenes and the icon size.
	/// </summary>
	public void Load( )
	{
		m_colorFilterTexture = (Texture2D)Resources.Load( "Textures/ColorFilter", typeof(Texture2D) );

		TextAsset colorFilterText = (TextAsset)Resources.Load( "Texts/ColorFilter", typeof(TextAsset) );
		// Names are split on CRLF only; "Sepia\r\nNight" gives Grayscale 0, Sepia 1, Night 2. A
		// repeated name, including another "Grayscale" or a second empty line, makes
		// Dictionary.Add throw.
		string[] colorNames = colorFilterText.text.Split( new string[] { "\r\n" }, StringSplitOptions.None );
		m_colorFilterRowByName = new Dictionary<string,int>();
		m_colorFilterRowByName.Add( "Grayscale", 0 );
		for( int i = 0; i < colorNames.Length; i ++ )
			m_colorFilterRowByName.Add( colorNames[i], i + 1 );

		LoadGameData( );
		Reset();

		m_renderTarget = G.CreateRenderTarget();

		ApplyResolution(true);
	}
	
	/// <summary>
	/// Frees only the color filter texture that Load created.
	/// </summary>
	public void Release( )
	{
		G.Destroy( m_colorFilterTexture );
		m_colorFilterTexture = null;
	}
	
	public Shader GetShader( SHADER type )
	{
		return m_shaders[(int)(type)];
	}
	
	/// <summary>
	/// Empty name or no match gives -1; a match is a G.Compare result of 0. LoadGameData relies on
	/// the -1 to end the CJK font list.
	/// </summary>
	public int FindLanguageIndex( string name )
	{
		if( name == string.Empty )
			return -1;
		for( int i = 0; i < m_languages.Length; i ++ )
			if( G.Compare( m_languages[i], name ) == 0 )
				return i;
		return -1;
	}

	public string GetTextLanguage( ) 
	{
		return m_languages[m_textLanguage];
	}

	/// <summary>
	/// Indexes Localization.LanguageNames by language index, read through G.Game rather than this
	/// instance.
	/// </summary>
	public string GetTextLanguageTitle( )
	{
		return Localization.LanguageNames.m_texts[G.Game.m_textLanguage];
	}

	public string GetAudioLanguage( )
	{
		return m_languages[m_audioLanguage];
	}

	public string GetAudioLanguageTitle( )
	{
		return Localization.LanguageNames.m_texts[G.Game.m_audioLanguage];
	}

	/// <summary>
	/// Any SUBTITLE value not listed yields an empty title; GetQualityTitle below does the same for
	/// QUALITY.
	/// </summary>
	public string GetSubtitleModeTitle( )
	{
		switch( m_subtitle )
		{
		case SUBTITLE.NONE: return Localization.SubtitlesNone.GetText();
		case SUBTITLE.SLOW: return Localization.SubtitlesSlow.GetText();
		case SUBTITLE.FAST: return Localization.SubtitlesFast.GetText();
		case SUBTITLE.MANUAL: return Localization.SubtitlesManual.GetText();
		}
		return string.Empty;
	}

	public string GetQualityTitle( )
	{
		switch( m_quality )
		{
		case QUALITY.HIGH: return Localization.QualityHigh.GetText();
		case QUALITY.LOW: return Localization.QualityLow.GetText();
		}
		return string.Empty;
	}

	public bool IsHighQuality( )
	{
		return m_quality == QUALITY.HIGH;
	}

	public Localization.ALPHABET GetAlphabet( )
	{
		return m_alphabets[m_textLanguage];
	}

	/// <summary>
	/// For CJK text each language has its own font slot, which stays null if the game data gave
	/// that language no font; any other alphabet uses the Latin or Cyrillic font.
	/// </summary>
	public FontType GetFont( )
	{
		switch( GetAlphabet( ) )
		{
		case Localization.ALPHABET.LATIN: return m_latinFont;
		case Localization.ALPHABET.CYRILLIC: return m_cyrillicFont;
		case Localization.ALPHABET.CJK: return m_cjkFonts[m_textLanguage];
		}
		return m_latinFont;
	}

	/// <summary>
	/// Values 0 to 9 map to scales from 0.8 to 1.7 in steps of 0.1; the default case, placed among
	/// them, catches 3 and any out-of-range value, so 3 and 12 both give 1.1. The scale is pushed
	/// to every font that exists; during LoadGameData this runs before the fonts exist, and the
	/// fonts get m_fontScale through their Load calls.
	/// </summary>
	public void ApplyFontSize( )
	{
		switch( m_fontSize )
		{
		case 0: m_fontScale = 0.8f; break;
		case 1: m_fontScale = 0.9f; break;
		case 2: m_fontScale = 1; break;
		default: m_fontScale = 1.1f; break;
		case 4: m_fontScale = 1.2f; break;
		case 5: m_fontScale = 1.3f; break;
		case 6: m_fontScale = 1.4f; break;
		case 7: m_fontScale = 1.5f; break;
		case 8: m_fontScale = 1.6f; break;
		case 9: m_fontScale = 1.7f; break;
		}
		if( m_latinFont != null )
			m_latinFont.m_scale = m_fontScale;
		if( m_cyrillicFont != null )
			m_cyrillicFont.m_scale = m_fontScale;
		for( int i = 0; i < m_cjkFonts.Length; i ++ )
			if( m_cjkFonts[i] != null )
				m_cjkFonts[i].m_scale = m_fontScale;
	}

	/// <summary>
	/// Only the current alphabet's font keeps a texture: all are released first, then one is
	/// loaded. With no asset passed it opens G.GraphicsFile itself and closes only that one, so a
	/// caller's open asset stays open.
	/// </summary>
	public void ReloadFontTextures( Asset assetGraphics = null )
	{
		bool closeAsset = false;
		if( assetGraphics == null )
		{
			closeAsset = true;
			assetGraphics = G.OpenAsset(G.GraphicsFile );
		}
		if( m_latinFont != null )
			m_latinFont.ReleaseTexture();
		if( m_cyrillicFont != null )
			m_cyrillicFont.ReleaseTexture();
		for( int i = 0; i < m_cjkFonts.Length; i ++ )
			if( m_cjkFonts[i] != null )
				m_cjkFonts[i].ReleaseTexture();
		switch( GetAlphabet( ) )
		{
		case Localization.ALPHABET.LATIN:
			if( m_latinFont != null )
				m_latinFont.LoadTexture( assetGraphics );
			break;
		case Localization.ALPHABET.CYRILLIC:
			if( m_cyrillicFont != null )
				m_cyrillicFont.LoadTexture( assetGraphics );
			break;
		case Localization.ALPHABET.CJK:
			if( m_cjkFonts[m_textLanguage] != null )
				m_cjkFonts[m_textLanguage].LoadTexture( assetGraphics);
			break;
		}
		if( closeAsset )
			assetGraphics.Close();
	}

	/// <summary>
	/// Icons are square: 0 gives 96, 2 to 5 give 160 to 256 in steps of 32, and the default case
	/// covers 1 and any out-of-range value with 128.
	/// </summary>
	public void ApplyIconSize( )
	{
		switch( m_iconSize )
		{
		case 0: m_iconWidth = m_iconHeight = 96; break;
		default: m_iconWidth = m_iconHeight = 128; break;
		case 2: m_iconWidth = m_iconHeight = 160; break;
		case 3: m_iconWidth = m_iconHeight = 192; break;
		case 4: m_iconWidth = m_iconHeight = 224; break;
		case 5: m_iconWidth = m_iconHeight = 256; break;
		}
	}

	/// <summary>
	/// Recomputes screen, view and inventory geometry; atStart keeps it from calling
	/// Screen.SetResolution while Load is still running.
	/// </summary>
	public void ApplyResolution( bool atStart = false )
	{
		// Makes the game menu lay itself out again for the new size.
		m_menuGame.m_isLaidOut = false;
		int width = G.ScreenRect.width;
		int height = G.ScreenRect.height;
		// Only a handheld device with a selected list entry takes its size from m_resolutions,
		// parsed back from "width*height".
		if( G.IsHandheld() && m_resolutionIndex != -1 )
		{
			string[] widthHeight = m_resolutions[m_resolutionIndex].Split(new char[] { '*' });
			width = int.Parse( widthHeight[0] );
			height = int.Parse( widthHeight[1] );
			if( atStart == false )
				Screen.SetResolution( width, height, m_isFullscreen );
		}
		
		G.ScreenRect = new Rectangle( 0, 0, width, height );
		G.ScreenRatio = (float)width / height;
		// The view takes the design height and a width matching the screen ratio, but never wider
		// than the design. A 1280x720 design on a 2560x1080 screen gives 720 * 2.37 = 1706, above
		// the 1.78 design ratio, so it falls back to 1280 and G.ViewRect becomes 1080 * 1.78 =
		// 1920 pixels wide at x = 320. On a 1024x768 screen the view stays full screen and
		// m_viewRect becomes 960 wide.
		if( m_ratioMode == RATIOMODE.NONE )
		{
			G.ViewRect = G.ScreenRect;
			G.ViewRatio = G.ScreenRatio;
			m_viewRect.width = (int)(m_designRect.height * G.ScreenRatio);
			m_viewRect.height = m_designRect.height;
			m_viewRatio = (float)m_viewRect.width / m_viewRect.height;
			if( m_viewRatio > m_designRatio )
			{
				m_viewRect.width = m_designRect.width;
				m_viewRatio = m_designRatio;
				G.ViewRect.width = (int)(G.ViewRect.height * m_viewRatio);
				G.ViewRect.x = (G.ScreenRect.width - G.ViewRect.width) / 2;
				G.ViewRatio = m_viewRatio;
			}
		}
		else
		{
			// The other modes keep the design ratio exactly and fit it inside the screen with
			// spare bands.
			m_viewRatio = m_designRatio;
			m_viewRect.width = m_designRect.width;
			m_viewRect.height = m_designRect.height;
			G.ViewRatio = m_designRatio;
			if( G.ScreenRatio <= m_designRatio ) // tall
			{
				// Full width with height from the ratio: a 1080x1920 screen and a 1.78 design give
				// a 607-pixel-high view, which BOTH centres at y = 656, BOTTOM puts at y = 0 and
				// TOP puts at the spare height.
				G.ViewRect.x = 0;
				G.ViewRect.width = G.ScreenRect.width;
				G.ViewRect.height = (int)(G.ViewRect.width / G.ViewRatio);
				switch( m_ratioMode )
				{
				case RATIOMODE.BOTH:
					G.ViewRect.y = (G.ScreenRect.height - G.ViewRect.height) / 2;
					break;
				case RATIOMODE.BOTTOM:
					G.ViewRect.y = 0;
					break;
				case RATIOMODE.TOP:
					G.ViewRect.y = G.ScreenRect.height - G.ViewRect.height;
					break;
				}
			}
			else
			{
				// Full height with a centred width rounded up to an even number, so an odd width
				// such as 1439 becomes 1440 and the x offset splits the rest evenly.
				G.ViewRect.y = 0;
				G.ViewRect.height = G.ScreenRect.height;
				G.ViewRect.width = (int)(G.ViewRect.height * G.ViewRatio);
				G.ViewRect.width += G.ViewRect.width % 2;
				G.ViewRect.x = (G.ScreenRect.width - G.ViewRect.width) / 2;
			}
		}
		// Null keeps the current party and only recomputes slot positions for the new m_viewRect.
		LayoutInventory(null);

		for( int i = 0; i < m_scenes.Length; i ++ )
			m_scenes[i].ResizeView();
	}
	
	/// <summary>
	/// Parses the game data file strictly in stream order, so every read must match the writer
	/// field by field and moving one read shifts everything after it. Returns false, with nothing
	/// parsed, when the game data or graphics file cannot be opened; on success both are closed
	/// near the end.
	/// </summary>
	public bool LoadGameData( )
	{
		Asset asset = G.OpenAsset(G.GameDataFile );
		if( asset == null )
		{
			return false;
		}
		
		Asset assetGraphics = G.OpenAsset(G.GraphicsFile );
		if( assetGraphics == null )
		{
			asset.Close();
			return false;
		}

		asset.ReadHeader();
		// The first string of the header is read and discarded.
		asset.ReadString();
		m_gameName = asset.ReadString();
		m_saveFlag = asset.ReadBool();
		m_saveId = asset.ReadInt();
		// Two bytes are read one after the other; the first goes to m_isStraightAlpha and the second to m_isDebug.
		m_isStraightAlpha = asset.ReadByte() == 0 ? false : true;
		m_isDebug = asset.ReadByte() == 0 ? false : true;
		m_isEarlyAccess = false;
		// A non-zero major number is followed by minor and patch bytes, and m_isEarlyAccess stays
		// true only when that version is newer than G.Version. Data 2.1.0 against G.Version 2.0.5
		// keeps it true; against 2.1.0 it is cleared, because the patch test uses >=.
		int majorVersion = asset.ReadShort();
		if( majorVersion != 0 )
		{
			m_isEarlyAccess = true;
			int minorVersion = asset.ReadByte();
			int patchVersion = asset.ReadByte();
			
			// is version ok?
			if( G.Version[0] > majorVersion )
				m_isEarlyAccess = false;
			else if( G.Version[0] == majorVersion )
			{
				if( G.Version[1] > minorVersion )
					m_isEarlyAccess = false;
				else if( G.Version[1] == minorVersion )
				{
					if( G.Version[2] >= patchVersion )
						m_isEarlyAccess = false;
				}
			}
		}
		m_unusedHeaderFlag = asset.ReadBool();
		
		// Four flags are read; only the second is kept, as m_isLowGraphics.
		bool[] debug = new bool[4];
		for( int i = 0; i < 4; i ++ )
			debug[i] = asset.ReadBool();
		m_isLowGraphics = debug[1];

		// lang is the default language name; langIsSystem lets a matching system language override
		// it below.
		string lang = asset.ReadString();
		bool langIsSystem = asset.ReadBool();

		// One count byte sizes m_languages and its parallel arrays; m_cjkFonts is allocated here
		// so ApplyFontSize can loop over it before any CJK font exists.
		m_languages = new string[asset.ReadByte()];
		m_alphabets = new Localization.ALPHABET[m_languages.Length];
		m_cjkFonts = new FontType[m_languages.Length];
		for( int i = 0; i < m_languages.Length; i ++ )
		{
			m_languages[i] = asset.ReadString();
			m_alphabets[i] = (Localization.ALPHABET)asset.ReadByte();
			// If several names equal lang the last one wins; if none does, the three indices keep
			// their previous values.
			if( m_languages[i] == lang )
			{
				m_defaultLanguage = i;
				m_textLanguage = i;
				m_audioLanguage = i;
			}
		}
		// we use os language !
		if( langIsSystem )
		{
			// get device language in 2 letters
			string systemLang = G.GetSystemLanguage();
			// assign language name if same
			for( int i = 0; i < m_languages.Length; i ++ )
			{
				// Unlike the default match above, the system language match stops at the first
				// hit; with no hit the default stays.
				if( m_languages[i] == systemLang )
				{
					m_defaultLanguage = i;
					m_textLanguage = i;
					m_audioLanguage = i;
					break;
				}
			}
		}
		// Localization reads its own block from the same stream, so it must run at exactly this
		// point.
		Localization.Load( asset );
		if( m_isLowGraphics ) // low graphics support ?
		{
			// Low graphics forces low quality and the low frame rate; LoadSettings runs next, and
			// a saved "quality" entry overrides both.
			m_quality = QUALITY.LOW;
			Application.targetFrameRate = G.LowFrameRate;
		}

		// Settings are read here, after the language names are known for matching and before the
		// font and icon sizes are applied below.
		LoadSettings(); // settings

		// Each language gives menu term texts as strings ended by an empty one; text n goes to
		// term n, created by the first language that reaches it. With three texts for language 0
		// and two for language 1, term 2 gets no language 1 text from this loop.
		for( int languageIndex = 0; languageIndex < m_languages.Length; languageIndex ++ )
		{
			int termIndex = 0;
			while( true )
			{
				string text = asset.ReadString( );
				if( text == string.Empty )
					break;
				Term term;
				if( termIndex < m_menuGame.m_terms.Count )
					term = m_menuGame.m_terms[termIndex];
				else
				{
					term = new Term();
					m_menuGame.m_terms.Add( term );
				}
				term.m_texts[languageIndex] = text;
				termIndex ++;
			}
		}

		// The design size is two shorts, width then height.
		m_designRect = new Rectangle( 0, 0, asset.ReadShort(), asset.ReadShort() );
		m_designRatio = (float)m_designRect.width / m_designRect.height;
		m_viewRect = m_designRect;
		m_viewRatio = m_designRatio;
		
		// The fonts do not exist yet, so this only sets m_fontScale for the font Load calls below.
		ApplyFontSize( );
		ApplyIconSize( );
		
		m_ratioMode = (RATIOMODE)asset.ReadByte();
		m_latinFont = new FontType();
		m_latinFont.Load(asset, m_fontScale, Localization.ALPHABET.LATIN );
		m_cyrillicFont = new FontType();
		m_cyrillicFont.Load(asset, m_fontScale, Localization.ALPHABET.CYRILLIC );

		// The six colors must be read in this order; each call passes the RGB triple written here
		// to Asset.ReadColor.
		m_textColor = asset.ReadColor( 255, 255, 255 );
		m_unusedColor = asset.ReadColor( 87, 230, 87 );
		m_doorTextColor = asset.ReadColor( 87, 230, 87 );
		m_menuTextColor = asset.ReadColor( 255, 255, 255 );
		m_menuHoverColor = asset.ReadColor( 87, 230, 87 );
		m_subtitleColor = asset.ReadColor( 255, 255, 96 );
		
		// These option flags and the string between them follow the file order exactly.
		m_shuffleSentences = asset.ReadBool();
		m_unusedOptionFlag1 = asset.ReadBool();
		m_unusedOptionText = asset.ReadString();
		m_unusedOptionFlag2 = asset.ReadBool();
		m_isCornerSlotOnLeft = asset.ReadBool();
		m_isInventoryIconVisibleAtStart = asset.ReadBool();
		m_isCommandTextHidden = asset.ReadBool();
		m_isSkipIconVisible = asset.ReadBool();
		m_unusedOptionFlag3 = asset.ReadBool();
		// Each preset stores a value, two sprites and an embedded save; the save bytes go to disk
		// so Restore(i, true) can read them like any other save file.
		m_presetCount = asset.ReadByte();
		m_presetValues = new int[m_presetCount];
		m_presetSprites = new Sprite[m_presetCount];
		m_presetSecondSprites = new Sprite[m_presetCount];
		for( int i = 0; i < m_presetCount; i ++ )
		{
			m_presetValues[i] = asset.ReadInt();
			m_presetSprites[i] = asset.ReadSprite();
			m_presetSecondSprites[i] = asset.ReadSprite();
			int iMemorySetSize = asset.ReadInt();
			// A size of 0 marks the slot as having no preset save; otherwise the embedded bytes
			// are written to newgame<i>.sav for Restore to load.
			if( iMemorySetSize > 0 )
			{
				// Preset 2, for example, is written to G.SaveFolder + "newgame2.sav", replacing
				// any file already there because of FileMode.Create.
				string sfile = G.SaveFolder + "newgame" + i.ToString() + ".sav";
				byte[] data = asset.ReadBytes( iMemorySetSize );
				Stream sstream = new FileStream( sfile, FileMode.Create, FileAccess.Write );
				if( sstream != null )
				{
					sstream.Write( data, 0, iMemorySetSize );
					sstream.Dispose();
				}
			}
			else
				m_presetValues[i] = 0;
		}
		// A bool and a string are read and discarded.
		asset.ReadBool();
		asset.ReadString();

		
		// Both must exist before the scenario and entries load: LoadSentence appends to
		// m_onSuccessSentences, and Reset and Restore use m_variableByName.
		m_onSuccessSentences = new List<Sentence>();
		m_variableByName = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

		m_scenario = new Scenario( );
		m_scenario.Load( asset );
		
		LoadEntries( asset );
		
		// CJK fonts come as a language name plus font data, ended by an empty or unknown name for
		// which FindLanguageIndex returns -1; languages never named keep a null font.
		for( ; ; )
		{
			int languageIndex = FindLanguageIndex( asset.ReadString() );
			if( languageIndex == -1 )
				break;
			m_cjkFonts[languageIndex] = new FontType();
			m_cjkFonts[languageIndex].Load( asset,m_fontScale, Localization.ALPHABET.CJK );
		}
		
		// Missing start pictures stay null and skip LoadContent.
		for( int i = 0; i < m_startPictures.Length; i ++ )
		{
			m_startPictures[i] = asset.ReadSprite();
			m_startPictureValues[i] = asset.ReadByte();
			if( m_startPictures[i] != null )
				m_startPictures[i].LoadContent( assetGraphics );
		}
		
		// The sprites below that have no null check are required, since LoadContent is called on
		// each one directly.
		m_unusedSprite = asset.ReadSprite();
		m_menuBackgroundSprite = asset.ReadSprite();
		m_menuBackgroundSprite.LoadContent( assetGraphics );
		
		m_menuHighlightSprite = asset.ReadSprite();
		m_menuHighlightSprite.LoadContent( assetGraphics );

		// icons
		m_cursorSprite = asset.ReadSprite();
		m_cursorOverSprite = asset.ReadSprite();
		m_cursorDoorSprite = asset.ReadSprite();
		m_cursorInactiveSprite = asset.ReadSprite();
		// Cursor sprites get their content here only on handheld devices; elsewhere they are read
		// but not loaded here.
		if( G.IsHandheld() )
		{
			m_cursorSprite.LoadContent( assetGraphics );
			m_cursorOverSprite.LoadContent( assetGraphics );
			m_cursorDoorSprite.LoadContent( assetGraphics );
			m_cursorInactiveSprite.LoadContent( assetGraphics );
		}

		m_inventoryBarSprite = asset.ReadSprite();
		if( m_inventoryBarSprite != null )
			m_inventoryBarSprite.LoadContent( assetGraphics );
		
		m_itemSlotSprite = asset.ReadSprite();
		m_itemSlotSprite.LoadContent( assetGraphics );
		m_partySlotSprite = asset.ReadSprite();
		m_partySlotSprite.LoadContent( assetGraphics );
		m_menuSlotSprite = asset.ReadSprite();
		m_menuSlotSprite.LoadContent( assetGraphics );
		m_leftArrowSprite = asset.ReadSprite();
		m_leftArrowSprite.LoadContent( assetGraphics );
		m_leftArrowOffSprite = asset.ReadSprite();
		m_leftArrowOffSprite.LoadContent( assetGraphics );
		m_rightArrowSprite = asset.ReadSprite();
		m_rightArrowSprite.LoadContent( assetGraphics );
		m_rightArrowOffSprite = asset.ReadSprite();
		m_rightArrowOffSprite.LoadContent( assetGraphics );
		m_inventoryIconSprite = asset.ReadSprite();
		m_inventoryIconSprite.LoadContent( assetGraphics );
		// The skip icon's content is loaded only when the option to show it is on; Draw checks the
		// same flag before drawing it.
		m_skipIconSprite = asset.ReadSprite();
		if( m_isSkipIconVisible ) // skip visible
			m_skipIconSprite.LoadContent( assetGraphics );
		
		m_walkMarkSprite = asset.ReadSprite();
		if( m_walkMarkSprite != null )
			m_walkMarkSprite.LoadContent( assetGraphics );
		
		// Player icons load after the entries are read; slot 0 and players without an icon are
		// skipped.
		for( int i = 0; i < m_players.Length; i ++ )
			if( m_players[i] != null && m_players[i].m_icon != null )
				m_players[i].m_icon.LoadContent( assetGraphics);
					
		// The menu's corner icon shares this same sprite instance.
		m_menuGame.m_cornerIcon = m_inventoryIconSprite;
		
		// A short count of sound effects follows; a second sound with the same name, ignoring
		// case, makes Dictionary.Add throw.
		int soundCount = asset.ReadShort();
		for( int i = 0; i < soundCount; i ++ )
		{
			Sound sound = asset.ReadSound( Sound.TYPE.SFX );
			m_soundByName.Add( sound.m_name, sound );
		}
		
		// extra
		if( G.BuiltInFont != null )
		{
			// Once the game's own fonts are read, the built-in font is released.
			G.BuiltInFont.Release();
			G.BuiltInFont = null;
		}
		
		// Font textures load while the graphics asset is still open, just before both files are
		// closed.
		ReloadFontTextures( assetGraphics );
		
		asset.Close();
		assetGraphics.Close();
		
		// With m_isDebug set, no menu page is opened here.
		if( m_isDebug == false )
		{ // if devmod is off then gofast in menu main
			if( m_startPictures[0] != null ) // new game
				m_menuGame.Show(8, true, false, false);
			else if( m_startPictures[1] != null ) // continue
				m_menuGame.Show(9, true, false, false);
			else // quit
				m_menuGame.Show(1, true, false, false);
		}

		return true;
	}

	/// <summary>
	/// Reads the type byte, two parameter strings and the script, in that order; the new
	/// UserEvent's m_script must already exist, since Load is called on it.
	/// </summary>
	public UserEvent LoadUserEvent( Asset asset )
	{
		UserEvent userEvent = new UserEvent();
		userEvent.m_type = asset.ReadByte();
		userEvent.m_param1 = asset.ReadString();
		userEvent.m_param2 = asset.ReadString();
		userEvent.m_script.Load( asset );
		return userEvent;
	}

	/// <summary>
	/// Reads six counts (scenes, objects, dialogs, cinematics, players, effects), then entries
	/// until an empty uid, each dispatched by the first letter of its uid in either case. A uid
	/// starting with any other letter has no body read. More entries of one kind than its count
	/// overflows that array, and a repeated uid makes Dictionary.Add throw.
	/// </summary>
	public void LoadEntries( Asset asset )
	{
		m_scenes = new Scene[asset.ReadShort()];
		m_sceneByUid = new Dictionary<string, Scene>( m_scenes.Length, StringComparer.OrdinalIgnoreCase );
		m_objs = new Obj[asset.ReadShort()];
		m_objByUid = new Dictionary<string,Obj>( m_objs.Length, StringComparer.OrdinalIgnoreCase );
		m_dialogs = new Dialog[asset.ReadShort()];
		m_dialogByUid = new Dictionary<string,Dialog>( m_dialogs.Length, StringComparer.OrdinalIgnoreCase );
		m_cinematics = new Cinematic[asset.ReadShort()];
		m_cinematicByUid = new Dictionary<string,Cinematic>( m_cinematics.Length, StringComparer.OrdinalIgnoreCase );
		// One extra player slot: index 0 holds a player built here and flagged m_dump, so loaded
		// players start at 1, which is why playerCount starts at 1.
		m_players = new Player[asset.ReadShort() + 1];
		m_playerByUid = new Dictionary<string,Player>( m_players.Length, StringComparer.OrdinalIgnoreCase );
		m_players[0] = new Player();
		m_players[0].m_dump = true;
		m_effects = new Effect[asset.ReadShort()];
		m_effectByUid = new Dictionary<string, Effect>( m_effects.Length, StringComparer.OrdinalIgnoreCase );
		int sceneCount = 0, objCount = 0, dialogCount = 0, cinematicCount = 0, playerCount = 1, effectCount = 0;
		for( string name; ( name = asset.ReadString() ) != string.Empty; )
		{
			switch( name[0] )
			{
			case 'S':
			case 's':
				m_scenes[sceneCount ++] = LoadScene( asset, name );
				m_sceneByUid.Add( name, m_scenes[sceneCount - 1] );
				break;
			case 'O':
			case 'o':
				m_objs[objCount ++] = LoadObj( asset, name );
				m_objByUid.Add( name, m_objs[objCount - 1] );
				break;
			case 'D':
			case 'd':
				m_dialogs[dialogCount ++] = LoadDialog( asset, name );
				m_dialogByUid.Add( name, m_dialogs[dialogCount - 1] );
				break;
			case 'C':
			case 'c':
				m_cinematics[cinematicCount ++] = LoadCinematic( asset, name );
				m_cinematicByUid.Add( name, m_cinematics[cinematicCount - 1] );
				break;
			case 'P':
			case 'p':
				m_players[playerCount ++] = LoadPlayer( asset, name );
				m_playerByUid.Add( name, m_players[playerCount - 1] );
				break;
			case 'X':
			case 'x':
				m_effects[effectCount ++] = LoadEffect( asset, name );
				m_effectByUid.Add( name, m_effects[effectCount - 1] );
				break;
			}
		}
		
		//lib objects
		for( int i = 0; i < m_objs.Length; i ++ )
		{
			Obj obj = m_objs[i];
			if( obj.m_libraryUid == string.Empty )
				continue;
			obj.m_library = FindObj(obj.m_libraryUid);
			if( obj.m_library == null )
				continue;
			obj.m_icon = obj.m_library.m_icon;
			obj.m_hoverIcon = obj.m_library.m_hoverIcon;
			obj.m_sprites = obj.m_library.m_sprites;
			obj.m_anims = obj.m_library.m_anims;
			obj.m_subObjs = obj.m_library.m_subObjs;
		}
	}

	/// <summary>
	/// Builds a Scene from its entry body; effect and object uids are looked up as they are read,
	/// so those entries must come earlier in the file.
	/// </summary>
	public Scene LoadScene( Asset asset, string uid )
	{
		Scene scene = new Scene();
		scene.m_uid = uid;
		// The file stores whether the scene is saved; the flag kept here is its negation.
		scene.m_isExcludedFromSaves = !asset.ReadBool();
		scene.m_defaultPostEffect = FindEffect(asset.ReadString());

		// image original size
		scene.m_width = asset.ReadShort();
		scene.m_height = asset.ReadShort();
		// image original pages
		scene.m_gridColumns = asset.ReadShort();
		scene.m_gridRows = asset.ReadShort();
		scene.m_background = asset.ReadBackground();
		scene.m_isBackgroundShownAtStart = true;
		scene.m_defaultBackgroundEffect = FindEffect(asset.ReadString());
		
		// Two far layers and then four mask layers each have a background, a shown-at-start flag,
		// a default effect and a speed in hundredths, so 150 becomes 1.5.
		for( int j = 0; j < 2; j ++ )
		{
			scene.m_farLayers[j] = asset.ReadBackground();
			scene.m_farLayersShownAtStart[j] = asset.ReadBool();
			scene.m_defaultFarEffects[j] = FindEffect(asset.ReadString());
			scene.m_farSpeeds[j] = asset.ReadShort() / 100f;
		}
		
		for( int j = 0; j < 4; j ++ )
		{
			scene.m_maskLayers[j] = asset.ReadBackground();
			scene.m_maskLayersShownAtStart[j] = asset.ReadBool();
			scene.m_defaultMaskEffects[j] = FindEffect(asset.ReadString());
			scene.m_maskSpeeds[j] = asset.ReadShort() / 100f;
		}

		scene.m_music = asset.ReadString();

		// The speaker placement belongs to the scene but has no object.
		scene.m_speaker = new SceneObj();
		scene.m_speaker.m_scene = scene;
		scene.m_speaker.m_obj = null;
		// m_objsByDepth is allocated with the same length as m_objs; nothing is stored in it here.
		scene.m_objs = new SceneObj[asset.ReadShort()];
		scene.m_objsByDepth = new SceneObj[scene.m_objs.Length];

		int alphaCount = 0; int maskCount = 0;
		for( int i = 0; i < scene.m_objs.Length; i ++ )
		{
			SceneObj sceneObj = new SceneObj();
			scene.m_objs[i] = sceneObj;
			sceneObj.m_scene = scene;
			sceneObj.m_obj = FindObj(asset.ReadString());
			sceneObj.m_x = asset.ReadShort();
			sceneObj.m_y = asset.ReadShort();
			// A placement speed of 0 means the object's own speed; the object must therefore be
			// found.
			sceneObj.m_speedX = asset.ReadShort();
			if (sceneObj.m_speedX == 0)
				sceneObj.m_speedX = sceneObj.m_obj.m_speedX;
			sceneObj.m_speedY = asset.ReadShort();
			if (sceneObj.m_speedY == 0)
				sceneObj.m_speedY = sceneObj.m_obj.m_speedY;
			sceneObj.m_depthOffset = asset.ReadShort();
			sceneObj.m_hasFixedDepth = asset.ReadBool();
			// The blend and screen-fixed flags are counted so m_alphaObjs and m_maskObjs can be
			// sized exactly afterwards.
			sceneObj.m_blendMode = asset.ReadBool() == true ? BLENDMODE.ALPHA : BLENDMODE.OPAQUE;
			if( sceneObj.m_blendMode == BLENDMODE.ALPHA)
				alphaCount ++;
			sceneObj.m_isScreenFixed = asset.ReadBool();
			if( sceneObj.m_isScreenFixed )
				maskCount ++;
			// Paths come as a fixed block of 8 slots, and a slot with 0 spots stays null; spot
			// durations are milliseconds, so 1500 becomes 1.5 s.
			bool hasPaths = asset.ReadBool();
			if( hasPaths )
			{
				sceneObj.m_paths = new SpotPath[8];
				for( int j = 0; j < 8; j ++ )
				{
					int spotCount = asset.ReadShort();
					if( spotCount == 0 )
						sceneObj.m_paths[j] = null;
					else
					{
						sceneObj.m_paths[j] = new SpotPath();
						SpotPath path = sceneObj.m_paths[j];
						path.spots = new Spot[spotCount];
						path.currentIndex = 0;
						for( int k = 0; k < path.spots.Length; k ++ )
						{
							path.spots[k] = new Spot();
							path.spots[k].name = asset.ReadString();
							path.spots[k].x = asset.ReadShort();
							path.spots[k].y = asset.ReadShort();
							path.spots[k].speed = asset.ReadShort();
							path.spots[k].duration = asset.ReadShort() / 1000f;
						}
					}
				}
			}
			bool hasCells = asset.ReadBool();
			if( hasCells )
			{
				// Sheets also come as 8 slots, null when empty. Each sheet gets a primary router
				// over the scene's columns by rows grid, and a secondary one only when m_needDoors
				// is already set.
				sceneObj.m_sheets = new Sheet[8];
				for( int j = 0; j < 8; j ++ )
				{
					int cellCount = asset.ReadShort();
					if( cellCount == 0 )
						sceneObj.m_sheets[j] = null;
					else
					{
						sceneObj.m_sheets[j] = new Sheet();
						Sheet sheet = sceneObj.m_sheets[j];
						sheet.m_cells = new SceneCell[cellCount];
						sheet.m_mapCellByIndex = new Dictionary<int, SceneCell>();
						sheet.m_mapCellByName = new Dictionary<string,SceneCell>( StringComparer.OrdinalIgnoreCase );
						sheet.m_extraCells = new SceneCell[asset.ReadShort()];
						sheet.m_primaryRouter = new Router();
						sheet.m_primaryRouter.Init( scene.m_gridColumns, scene.m_gridRows );
						if( m_needDoors ) //needDoors
						{
							sheet.m_secondaryRouter = new Router();
							sheet.m_secondaryRouter.Init( scene.m_gridColumns, scene.m_gridRows );
						}
						int areaCount = 0;
						List<int> bridgeDoors = new List<int>();
						List<int> bridgeCells = new List<int>();
						for( int k = 0; k < sheet.m_cells.Length; k ++ )
						{
							SceneCell cell = new SceneCell();
							sheet.m_cells[k] = cell;
							cell.m_sceneObj = sceneObj;
							cell.m_name = asset.ReadString();
							cell.m_column = asset.ReadShort();
							cell.m_row = asset.ReadShort();
							// Cells are keyed row-major: column 3, row 2 in a 10-column grid gives
							// 2 * 10 + 3 = 23.
							int cellIndex = cell.m_row * scene.m_gridColumns + cell.m_column;
							
							// With duplicates, the first cell at an index, or with a name ignoring
							// case, keeps the map entry.
							if( sheet.m_mapCellByIndex.ContainsKey( cellIndex ) == false )
								sheet.m_mapCellByIndex.Add( cellIndex, cell );
							if( sheet.m_mapCellByName.ContainsKey( cell.m_name ) == false )
								sheet.m_mapCellByName.Add( cell.m_name, cell );
							cell.m_isArea = asset.ReadByte() == 0 ? false : true;
							cell.m_isWalkable = asset.ReadByte() == 0 ? false : true;
							cell.m_flag = asset.ReadString();
							cell.m_speedScaleX = (float)asset.ReadShort() / 100;
							cell.m_speedScaleY = (float)asset.ReadShort() / 100;
							// Each bridge lists door cell indices, stored on the cell and also
							// collected as (door, cell) pairs for the reverse links added once the
							// sheet is read.
							int bridgesCount = asset.ReadByte();
							if( bridgesCount > 0 )
							{
								cell.m_bridgeCells = new List<int>();
								for( int bi = 0; bi < bridgesCount; bi ++ )
								{
									int doorCellIndex = asset.ReadShort();
									cell.m_bridgeCells.Add( doorCellIndex );
									bridgeDoors.Add( doorCellIndex );
									bridgeCells.Add( cellIndex );
								}
							}
							cell.m_walkAnim = asset.ReadString();
							string edges = asset.ReadString();
							// The edges string needs at least four characters, '1' allowing left,
							// right, front and back in that order; the four diagonals are always
							// allowed.
							cell.m_allowedDirs[AnimDir.LEFT] = edges[0] == '1';
							cell.m_allowedDirs[AnimDir.RIGHT] = edges[1] == '1';
							cell.m_allowedDirs[AnimDir.FRONT] = edges[2] == '1';
							cell.m_allowedDirs[AnimDir.BACK] = edges[3] == '1';
							cell.m_allowedDirs[AnimDir.FL] = true;
							cell.m_allowedDirs[AnimDir.FR] = true;
							cell.m_allowedDirs[AnimDir.BL] = true;
							cell.m_allowedDirs[AnimDir.BR] = true;
							cell.m_objUid = asset.ReadString();
							cell.m_objBoxId = asset.ReadInt();
							cell.m_objAnim = asset.ReadString();
							cell.m_objDir = (sbyte)asset.ReadSByte();
							cell.m_labelName = asset.ReadString();
							cell.m_labelBoxId = asset.ReadInt();
							cell.m_labelAnim = asset.ReadString();
							cell.m_labelDir = (sbyte)asset.ReadSByte();
							cell.m_doorName = asset.ReadString();
							cell.m_doorBoxId = asset.ReadInt();
							cell.m_doorAnim = asset.ReadString();
							cell.m_doorDir = (sbyte)asset.ReadSByte();
							cell.m_useObjCursorUid = asset.ReadString();
							cell.m_useObjUid = asset.ReadString();
							cell.m_useObjBoxId = asset.ReadInt();
							cell.m_useObjAnim = asset.ReadString();
							cell.m_useObjDir = (sbyte)asset.ReadSByte();
							cell.m_useLabelCursorUid = asset.ReadString();
							cell.m_useLabelName = asset.ReadString();
							cell.m_useLabelBoxId = asset.ReadInt();
							cell.m_useLabelAnim = asset.ReadString();
							cell.m_useLabelDir = (sbyte)asset.ReadSByte();
							// Cells outside the grid keep their data but stay out of the routers.
							if( cellIndex >= 0 && cellIndex < sheet.m_primaryRouter.m_walkable.Length )
							{
								sheet.m_primaryRouter.m_walkable[cellIndex] = cell.m_isWalkable;
								if( cell.m_bridgeCells != null )
								{
									Router.Bridge bridge = new Router.Bridge();
									sheet.m_primaryRouter.m_bridges[cellIndex] = bridge;
									for( int bi = 0; bi < cell.m_bridgeCells.Count; bi ++ )
										bridge.m_cells.Add( cell.m_bridgeCells[bi] );
								}
							}
							if( sheet.m_secondaryRouter != null && cellIndex >= 0 && cellIndex < sheet.m_secondaryRouter.m_walkable.Length )
							{
								sheet.m_secondaryRouter.m_walkable[cellIndex] = cell.m_isWalkable;
								if( cell.m_bridgeCells != null )
								{
									Router.Bridge bridge = new Router.Bridge();
									sheet.m_secondaryRouter.m_bridges[cellIndex] = bridge;
									for( int bi = 0; bi < cell.m_bridgeCells.Count; bi ++ )
										bridge.m_cells.Add( cell.m_bridgeCells[bi] );
								}
							}
							// Area cells fill m_extraCells in read order, up to the count read for
							// the sheet.
							if( cell.m_isArea )
							{
								sheet.m_extraCells[areaCount] = cell;
								areaCount ++;
							}
						}
						// Bridges become two-way: when cell 23 lists door 40, cell 23's bridge
						// already holds 40 and here door 40's bridge gains 23, being created if it
						// had none.
						for( int bi = 0; bi < bridgeDoors.Count; bi ++ )
						{
							if( sheet.m_primaryRouter.m_bridges[bridgeDoors[bi]] == null )
								sheet.m_primaryRouter.m_bridges[bridgeDoors[bi]] = new Router.Bridge();
							sheet.m_primaryRouter.m_bridges[bridgeDoors[bi]].m_cells.Add( bridgeCells[bi] );
							if( sheet.m_secondaryRouter != null )
							{
								if( sheet.m_secondaryRouter.m_bridges[bridgeDoors[bi]] == null )
									sheet.m_secondaryRouter.m_bridges[bridgeDoors[bi]] = new Router.Bridge();
								sheet.m_secondaryRouter.m_bridges[bridgeDoors[bi]].m_cells.Add( bridgeCells[bi] );
							}
						}
					}
				}
			}
			// Each scale table pairs a y coordinate with a scale in hundredths, so (400, 80) means
			// scale 0.8 at y 400; a second table follows in the same format.
			int scaleCount = asset.ReadByte();
			sceneObj.m_scaleYs = new int[scaleCount];
			sceneObj.m_scales = new float[scaleCount];
			for( int k = 0; k < scaleCount; k ++ )
			{
				sceneObj.m_scaleYs[k] = asset.ReadShort();
				sceneObj.m_scales[k] = (float)asset.ReadShort() / 100;
			}
			int secondScaleCount = asset.ReadByte();
			sceneObj.m_secondScaleYs = new int[secondScaleCount];
			sceneObj.m_secondScales = new float[secondScaleCount];
			for( int k = 0; k < secondScaleCount; k ++ )
			{
				sceneObj.m_secondScaleYs[k] = asset.ReadShort();
				sceneObj.m_secondScales[k] = (float)asset.ReadShort() / 100;
			}
		}

		// Alpha and screen-fixed placements are copied into their own arrays in m_objs order.
		scene.m_alphaObjs = new SceneObj[alphaCount];
		int alphaSourceIndex = 0; int alphaIndex = 0;
		for( ; alphaSourceIndex < scene.m_objs.Length; alphaSourceIndex ++ )
			if( scene.m_objs[alphaSourceIndex].m_blendMode == BLENDMODE.ALPHA )
			{
				scene.m_alphaObjs[alphaIndex] = scene.m_objs[alphaSourceIndex];
				alphaIndex ++;
			}
		
		scene.m_maskObjs = new SceneObj[maskCount];
		int maskSourceIndex = 0; int maskIndex = 0;
		for( ; maskSourceIndex < scene.m_objs.Length; maskSourceIndex ++ )
			if( scene.m_objs[maskSourceIndex].m_isScreenFixed == true )
			{
				scene.m_maskObjs[maskIndex] = scene.m_objs[maskSourceIndex];
				maskIndex ++;
			}

		// Labels and doors are named rectangles with a localized title; for labels a byte equal to
		// 1 sets each flag.
		scene.m_labels = new SceneLabel[asset.ReadShort()];
		for( int i = 0; i < scene.m_labels.Length; i ++ )
		{
			scene.m_labels[i] = new SceneLabel();
			scene.m_labels[i].m_scene = scene;
			scene.m_labels[i].m_name = asset.ReadString();
			scene.m_labels[i].m_x = asset.ReadShort();
			scene.m_labels[i].m_y = asset.ReadShort();
			scene.m_labels[i].m_width = asset.ReadShort();
			scene.m_labels[i].m_height = asset.ReadShort();
			scene.m_labels[i].m_title = asset.ReadTerm();
			scene.m_labels[i].m_isTag = asset.ReadByte() == 1;
			scene.m_labels[i].m_secondFlag = asset.ReadByte() == 1;
		}

		scene.m_doors = new SceneDoor[asset.ReadShort()];
		for( int i = 0; i < scene.m_doors.Length; i ++ )
		{
			scene.m_doors[i] = new SceneDoor();
			scene.m_doors[i].m_scene = scene;
			scene.m_doors[i].m_name = asset.ReadString();
			scene.m_doors[i].m_x = asset.ReadShort();
			scene.m_doors[i].m_y = asset.ReadShort();
			scene.m_doors[i].m_width = asset.ReadShort();
			scene.m_doors[i].m_height = asset.ReadShort();
			scene.m_doors[i].m_title = asset.ReadTerm();
		}

		// Any event of type 14 sets m_hasFrameEvent on the scene.
		scene.m_events = new UserEvent[asset.ReadShort()];
		for( int i = 0; i < scene.m_events.Length; i ++ )
		{
			scene.m_events[i] = LoadUserEvent( asset );
			if( scene.m_events[i].m_type == 14 )
				scene.m_hasFrameEvent = true;
		}

		// Each goal state's enter and exit scripts point back at their goal.
		scene.m_goals = new Goal[asset.ReadShort()];
		for( int i = 0; i < scene.m_goals.Length; i ++ )
		{
			Goal goal = new Goal();
			scene.m_goals[i] = goal;
			goal.Name = asset.ReadString();
			goal.States = new GoalState[asset.ReadShort()];
			for( int j = 0; j < goal.States.Length; j ++ )
			{
				GoalState state = new GoalState();
				goal.States[j] = state;
				state.Name = asset.ReadString();
				state.EnterScript = asset.ReadScript();
				state.EnterScript.goal = goal;
				state.ExitScript = asset.ReadScript();
				state.ExitScript.goal = goal;
			}
		}

		return scene;
	}

	/// <summary>
	/// Builds an Obj from its entry body. Frames of all anims and directions are collected in read
	/// order in iframes, because the later sprite-mapping block addresses frames by their position
	/// in that flat list.
	/// </summary>
	public Obj LoadObj( Asset asset, string uid )
	{
		Obj obj = new Obj();
		obj.m_uid = uid;

		obj.m_libraryUid = asset.ReadString();
		obj.m_boxX = asset.ReadShort();
		obj.m_boxY = asset.ReadShort();
		obj.m_boxWidth = asset.ReadShort();
		obj.m_boxHeight = asset.ReadShort();
		obj.m_isHidden = false;
		obj.m_textColor = asset.ReadColor( 255, 255, 255 );
		obj.m_title = asset.ReadTerm();
		obj.m_unusedFlag1 = asset.ReadBool();
		obj.m_unusedFlag2 = asset.ReadBool();
		obj.m_speedX = asset.ReadShort();
		obj.m_speedY = asset.ReadShort();

		obj.m_hasTrail = asset.ReadBool();
		if (obj.m_hasTrail)
		{
			// The trail interval is stored in milliseconds, so 250 becomes 0.25 s.
			obj.m_trailInterval = asset.ReadShort() / 1000f;
			obj.m_trailLength = asset.ReadByte();
		}

		obj.m_turnsBeforeWalking = asset.ReadBool();
		if (obj.m_turnsBeforeWalking)
		{
			// The byte is a rate: 4 gives a 0.25 s turn step, and 0 gives float infinity.
			obj.m_turnStepDuration = 1f / asset.ReadByte();
		}

		obj.m_icon = asset.ReadSprite();
		obj.m_hoverIcon = asset.ReadSprite();
		
		obj.m_subObjs = new SubObj[asset.ReadByte()];
		for( int i = 0; i < obj.m_subObjs.Length; i ++ )
		{
			obj.m_subObjs[i] = new SubObj();
			obj.m_subObjs[i].m_obj = obj;
			obj.m_subObjs[i].m_name = asset.ReadString();
			obj.m_subObjs[i].m_title = asset.ReadTerm();
		}
		List<Frame> iframes = new List<Frame>();
		obj.m_anims = new Anim[asset.ReadShort()];
		for( int i = 0; i < obj.m_anims.Length; i ++ )
		{
			obj.m_anims[i] = new Anim();
			obj.m_anims[i].m_name = asset.ReadString();
			obj.m_anims[i].m_frameRate = asset.ReadByte();
			obj.m_anims[i].m_triggerFrame = asset.ReadShort();
			obj.m_anims[i].m_repeatCount = asset.ReadShort();
			obj.m_anims[i].m_loopStart = asset.ReadShort();
			obj.m_anims[i].m_loopEnd = asset.ReadShort();
			obj.m_anims[i].m_loopRepeatCount = asset.ReadShort();
			obj.m_anims[i].m_profile = (PROFILE)asset.ReadByte();
			obj.m_anims[i].m_maxFrameCount = 0;
			
			obj.m_anims[i].m_dirs = new AnimDir[AnimDir.COUNT];
			for( int j = 0; j < AnimDir.COUNT; j ++ )
			{
				// The first direction block in the file is stored at AnimDir.RIGHT, the second at
				// AnimDir.LEFT, and later blocks at their own index.
				int dir = j == 0 ? AnimDir.RIGHT : j == 1 ? AnimDir.LEFT : j;
				obj.m_anims[i].m_dirs[dir] = new AnimDir();
				obj.m_anims[i].m_dirs[dir].m_direction = dir;
				
				int framesCount = asset.ReadShort();
				// m_maxFrameCount ends as the largest frame count among the directions.
				if( framesCount > obj.m_anims[i].m_maxFrameCount )
					obj.m_anims[i].m_maxFrameCount = framesCount;
				
				obj.m_anims[i].m_dirs[dir].m_frames = new Frame[framesCount];
				for( int k = 0; k < framesCount; k ++ )
				{
					obj.m_anims[i].m_dirs[dir].m_frames[k] = new Frame();
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_index = k;
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_sameFrameIndex = -1;
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_rect.x = asset.ReadShort();
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_rect.y = asset.ReadShort();
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_rect.width = asset.ReadShort();
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_rect.height = asset.ReadShort();
					int samePoseDirIndex = -1;
					int samePoseFrameIndex = -1;
					// 0xFF means the frame carries its own mask. Otherwise a byte and a short
					// follow and the mask is shared from anim samePoseAnimIndex, the byte indexing
					// its m_dirs and the short its m_frames; that frame must already be loaded,
					// and an int is then read and discarded.
					int samePoseAnimIndex = asset.ReadByte();
					if( samePoseAnimIndex != 0xFF )
					{
						samePoseFrameIndex = asset.ReadByte();
						samePoseDirIndex = asset.ReadShort();
					}
					
					if( samePoseAnimIndex == 0xFF )
					{
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_isMaskShared = false;
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_mask = asset.ReadMask();
					}
					else
					{
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_isMaskShared = true;
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_mask = obj.m_anims[samePoseAnimIndex].m_dirs[samePoseFrameIndex].m_frames[samePoseDirIndex].m_mask;
						asset.ReadInt();
					}
					
					// One rectangle per sub-object, in m_subObjs order.
					obj.m_anims[i].m_dirs[dir].m_frames[k].m_subObjRects = new Rectangle[obj.m_subObjs.Length];
					for( int subObjIndex = 0; subObjIndex < obj.m_subObjs.Length; subObjIndex ++ )
					{
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_subObjRects[subObjIndex] = new Rectangle();
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_subObjRects[subObjIndex].x = asset.ReadShort();
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_subObjRects[subObjIndex].y = asset.ReadShort();
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_subObjRects[subObjIndex].width = asset.ReadShort();
						obj.m_anims[i].m_dirs[dir].m_frames[k].m_subObjRects[subObjIndex].height = asset.ReadShort();
					}
					
					iframes.Add ( obj.m_anims[i].m_dirs[dir].m_frames[k] );
				}
			}
			
			// The default direction is a byte index into m_dirs.
			obj.m_anims[i].m_defaultDir = obj.m_anims[i].m_dirs[asset.ReadByte()];
		}
		
		// Each sprite has a pack group: SCN adds a scene uid, FLY adds an anim name and joins that
		// anim's sprite list when the anim exists, and other groups read nothing more.
		obj.m_sprites = new Sprite[asset.ReadByte()];
		for( int i = 0; i < obj.m_sprites.Length; i ++ )
		{
			Sprite value = asset.ReadSprite();
			obj.m_sprites[i] = value;
			value.m_packGroup = (PACKGROUP)asset.ReadByte ();
			if( value.m_packGroup == PACKGROUP.SCN ) // scene
				value.m_sceneUid = asset.ReadString ();
			else if( value.m_packGroup == PACKGROUP.FLY ) // fly
			{
				Anim anim = obj.FindAnim( asset.ReadString () );
				if( anim != null )
				{
					if( anim.m_sprites == null )
						anim.m_sprites = new List<Sprite>();
					anim.m_sprites.Add( value );
				}
			}
		}
		
		// One record per frame, but the frame it applies to is the short read from the record, a
		// position in iframes, not the loop counter. A frame-same value of -1 brings a source
		// rectangle and rotation flag; any other value is kept as the frame to copy from.
		for( int i = 0; i < iframes.Count; i ++ )
		{
			int spriteIndex = asset.ReadByte();
			int frameIndex = asset.ReadShort();
			int frameSameIndex = asset.ReadShort();
			iframes[frameIndex].m_isFlipped = asset.ReadBool();
			iframes[frameIndex].m_sprite = obj.m_sprites[spriteIndex];
			if( frameSameIndex == -1 )
			{
				iframes[frameIndex].m_source.x = asset.ReadShort();
				iframes[frameIndex].m_source.y = asset.ReadShort();
				iframes[frameIndex].m_source.width = asset.ReadShort();
				iframes[frameIndex].m_source.height = asset.ReadShort();
				iframes[frameIndex].m_isRotated = asset.ReadBool();
			}
			else
			{
				iframes[frameIndex].m_sameFrameIndex = frameSameIndex;
			}
		}
		// Copies run in ascending list order, so a source frame that itself copies from another is
		// already resolved only when its index is lower.
		for( int i = 0; i < iframes.Count; i ++ )
		{
			if( iframes[i].m_sameFrameIndex != -1 )
			{
				int frameSameIndex = iframes[i].m_sameFrameIndex;
				iframes[i].m_sprite = iframes[frameSameIndex].m_sprite;
				iframes[i].m_source = iframes[frameSameIndex].m_source;
				iframes[i].m_isRotated = iframes[frameSameIndex].m_isRotated;
			}
		}
		
		obj.m_events = new UserEvent[asset.ReadShort()];
		for( int i = 0; i < obj.m_events.Length; i ++ )
		{
			obj.m_events[i] = LoadUserEvent( asset );
		}
		return obj;
	}

	/// <summary>
	/// The root sentence has no text of its own; its children are the top-level sentences, and with
	/// a count of 0 m_children stays null.
	/// </summary>
	public Dialog LoadDialog( Asset asset, string uid )
	{
		Dialog dialog = new Dialog();
		dialog.m_uid = uid;
		
		dialog.m_root = new Sentence();
		dialog.m_root.m_dialog = dialog;
		int sentenceCount = asset.ReadShort();
		if( sentenceCount > 0 )
		{
			dialog.m_root.m_children = new Sentence[sentenceCount];
			LoadChildSentences(asset, dialog.m_root );
		}

		// Opening ids are a byte count of sentence ids, one of which StartDialog may pick at
		// random.
		dialog.m_openingIds = new int[asset.ReadByte()];
		for( int i = 0; i < dialog.m_openingIds.Length; i ++ )
			dialog.m_openingIds[i] = asset.ReadShort();
		
		dialog.m_onStart = asset.ReadScript();
		dialog.m_onEnd = asset.ReadScript();
		
		return dialog;
	}

	/// <summary>
	/// Reads one sentence and then, recursively through LoadChildSentences, its whole subtree,
	/// since children follow their parent directly in the stream.
	/// </summary>
	public void LoadSentence( Asset asset, Sentence sentence )
	{
		sentence.m_id = asset.ReadShort();
		sentence.m_isChoice = asset.ReadBool();
		sentence.m_shownAtStart = asset.ReadBool();
		sentence.m_subChoice = asset.ReadShort();
		// A count of 0 leaves m_idsToHide null rather than empty.
		int hideCount = asset.ReadByte();
		if( hideCount != 0 )
		{
			sentence.m_idsToHide = new int[hideCount];
			for( int i = 0; i < hideCount; i ++ )
				sentence.m_idsToHide[i] = asset.ReadShort();
		}
		sentence.m_endsDialog = asset.ReadBool();
		sentence.m_onShow = asset.ReadInt();
		sentence.m_onSuccess = asset.ReadInt();
		if( sentence.m_onSuccess != 0 )
			m_onSuccessSentences.Add( sentence );
		sentence.m_unusedFlag = asset.ReadBool();
		sentence.m_speakerName = asset.ReadString();
		sentence.m_doNotSay = asset.ReadBool();
		sentence.m_neverHide = asset.ReadBool();
		sentence.m_isLocked = asset.ReadBool();
		sentence.m_direction = asset.ReadSByte();
		sentence.m_faceTargetName = asset.ReadString();
		sentence.m_keepDirection = asset.ReadBool();
		sentence.m_talkAnim = asset.ReadString();
		sentence.m_keepTalkAnim = asset.ReadBool();
		sentence.m_unusedString = asset.ReadString();
		sentence.m_randomParagraph = asset.ReadBool();
		sentence.m_sayOnce = asset.ReadBool();

		sentence.m_text = asset.ReadTerm();
		if( sentence.m_isChoice == false )
		{
			for( int i = 0; i < sentence.m_text.m_texts.Length; i ++ )
				if( sentence.m_text.m_texts[i] == string.Empty ) // blank line
					sentence.m_text.m_texts[i] += '\u0001';
		}
		sentence.m_script = asset.ReadScript();
		sentence.m_voice = new SentenceVoice();
		// Voice file names are read per language in m_languages order, each with a byte count;
		// m_voices[i] must already exist in the new SentenceVoice.
		for( int i = 0; i < m_languages.Length; i ++ )
		{
			int voiceCount = asset.ReadByte();
			for( int j = 0; j < voiceCount; j ++ )
				sentence.m_voice.m_voices[i].Add( asset.ReadString() );
		}
		int childsCount = asset.ReadShort(); // childs
		if( childsCount > 0 )
		{
			sentence.m_children = new Sentence[childsCount];
			LoadChildSentences(asset, sentence);
		}
	}

	public void LoadChildSentences( Asset asset, Sentence parent )
	{
		// With shuffling on, condition sentences are placed first in random order and the rest
		// follow in file order. If any condition sentence has empty text in the language at index
		// m_defaultLanguage, the original order is kept.
		if( m_shuffleSentences )
		{
			bool keepOrder = false;
			List<Sentence> conds = new List<Sentence>();
			List<Sentence> swaps = new List<Sentence>();
			for( int i = 0; i < parent.m_children.Length; i ++ )
			{
				Sentence sentence = new Sentence();
				// m_index keeps the file position even after the children are reordered below.
				sentence.m_index = i;
				sentence.m_dialog = parent.m_dialog;
				sentence.m_parent = parent;
				LoadSentence( asset, sentence );
				if( sentence.m_isChoice )
				{
					conds.Add( sentence );
					if( keepOrder == false && sentence.m_text.m_texts[m_defaultLanguage] == string.Empty )
						keepOrder = true;
				}
				else
					swaps.Add( sentence );
			}
			int condCount = conds.Count;
			int childIndex = 0;
			while( childIndex < condCount )
			{
				// Choices A, B, C with G.Random returning 1, then 0, then 0 end up as B, A, C;
				// G.Random(n) must return a value below n.
				int k = keepOrder ? childIndex : G.Random( conds.Count );
				parent.m_children[childIndex ++] = conds[k];
				if( keepOrder == false )
					conds.RemoveAt( k );
			}
			for( int i = 0; i < swaps.Count; i ++ )
				parent.m_children[childIndex ++] = swaps[i];
		}
		else
		{
			for( int i = 0; i < parent.m_children.Length; i ++ )
			{
				parent.m_children[i] = new Sentence();
				parent.m_children[i].m_index = i;
				parent.m_children[i].m_dialog = parent.m_dialog;
				parent.m_children[i].m_parent = parent;
				LoadSentence( asset, parent.m_children[i] );
			}
		}
	}

	/// <summary>
	/// The duration is stored in milliseconds; one video and one sound file name follow per
	/// language.
	/// </summary>
	public Cinematic LoadCinematic( Asset asset, string uid )
	{
		Cinematic cinematic = new Cinematic();
		cinematic.m_uid = uid;
		cinematic.m_duration = asset.ReadShort() / 1000f;
		cinematic.m_videoFiles = new string[m_languages.Length];
		for( int i = 0; i < m_languages.Length; i ++ )
			cinematic.m_videoFiles[i] = asset.ReadString();
		cinematic.m_soundFiles = new string[m_languages.Length];
		for( int i = 0; i < m_languages.Length; i ++ )
			cinematic.m_soundFiles[i] = asset.ReadString();
		cinematic.m_subtitles = new List<CinematicText>[m_languages.Length];
		for( int i = 0; i < m_languages.Length; i ++ )
		{
			cinematic.m_subtitles[i] = new List<CinematicText>();
			for( ; ; )
			{
				// A start of 0 ends a language's subtitle list, so starts are stored plus 1 ms: 1
				// means 0 s and 2501 means 2.5 s, while ends are plain milliseconds.
				int start = asset.ReadInt();
				if( start == 0 )
					break;
				CinematicText text = new CinematicText();
				text.m_index = cinematic.m_subtitles[i].Count;
				text.m_start = (start - 1) / 1000f;
				text.m_end = asset.ReadInt() / 1000f;
				text.m_text = asset.ReadString();
				cinematic.m_subtitles[i].Add( text );
			}
		}
		cinematic.m_isSkippable = asset.ReadBool();
		return cinematic;
	}

	public Player LoadPlayer( Asset asset, string uid )
	{
		Player player = new Player();
		player.m_uid = uid;

		player.m_scrollingEnabledDefault = asset.ReadBool();
		player.m_unusedFlagDefault = asset.ReadBool();
		// Any player using a router sets m_needDoors, and scenes read after this entry then build
		// secondary routers.
		player.m_usesRouter = asset.ReadBool();
		if( player.m_usesRouter )
			m_needDoors = true;

		player.m_icon = asset.ReadSprite();
		
		player.m_events = new UserEvent[asset.ReadShort()];
		for( int i = 0; i < player.m_events.Length; i ++ )
		{
			player.m_events[i] = LoadUserEvent( asset );
		}
		
		return player;
	}

	public Effect LoadEffect( Asset asset, string uid )
	{
		Effect effect = new Effect();
		effect.m_uid = uid;
		effect.Load( asset );
		return effect;
	}

	/// <summary>
	/// Returns the world to its starting state without rereading data; it needs the arrays and
	/// m_variableByName from LoadGameData, so Load calls it afterwards and Restore calls it first.
	/// </summary>
	public void Reset( )
	{
		// Cinematic, voice, music and sounds stop before the entities reset.
		m_cinematicPlayer.Stop();
		
		StopVoice();
		StopMusic( 0f );
		StopAllSounds();

		for( int i = 0; i < m_scenes.Length; i ++ )
			m_scenes[i].Reset();
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].Reset();
		for( int i = 0; i < m_dialogs.Length; i ++ )
			m_dialogs[i].Reset();
		for( int i = 0; i < m_players.Length; i ++ )
			m_players[i].Reset();
		for( int i = 0; i < m_effects.Length; i ++ )
			m_effects[i].Reset();
		
		// Each variable is reset before the dictionary is emptied; Restore refills it from the
		// save.
		var values = m_variableByName.ToArray();
		for( int i = 0; i < values.Length; i ++ )
			values[i].Value.Reset( );
		m_variableByName.Clear();

		m_menuDialog.Reset();
		m_scenario.Reset( );
		
		// An empty array clears the party, whereas null would keep it.
		LayoutInventory( new string[0] );

		m_isPaused = false;
		m_unusedFlag = false;
		m_sceneIndex = -1;
		m_previousSceneIndex = -1;
		m_playerIndex = -1;
		m_heldItem = null;
		m_isInventoryIconVisible = m_isInventoryIconVisibleAtStart;
		m_isCursorVisible = true;
		m_isLocked = false;
		m_isSaveMenuLocked = false;
		m_isInventoryLocked = false;
		m_isAnimationLocked = false;
		m_takers.Clear();
		
		m_fade = 0;
		m_shake = 0;
		m_commandFadeElapsed = -1;
		m_isInventoryOpen = false;
		m_eventSubObj = null;
	}

	/// <summary>
	/// Writes "game&lt;index&gt;.sav" in G.SaveFolder; OpenOrCreate plus SetLength(0) truncates an
	/// existing file so a shorter save leaves no old bytes behind. Every field must be written in
	/// the order Restore reads it.
	/// </summary>
	public bool Save( int index )
	{
		string file = G.SaveFolder + "game" + index.ToString() + ".sav";

		Stream stream = new FileStream( file, FileMode.OpenOrCreate, FileAccess.Write );
		if( stream == null )
			return false;
		stream.SetLength( 0 );
		
		// 25 is the save format number; Restore refuses any other.
		G.WriteInt( stream, 25 );
		G.WriteString( stream, m_gameName );
		G.WriteBool( stream, m_saveFlag );
		G.WriteInt( stream, m_saveId );
		
		// The date is DateTime.Now in the current culture's format; Restore reads it and discards
		// it.
		string date = DateTime.Now.ToString();
		G.WriteString( stream, date );
		
		// Variables go out as a count followed by name and value pairs in dictionary enumeration
		// order.
		G.WriteInt( stream, m_variableByName.Count );
		var values = m_variableByName.ToArray();
		for( int i = 0; i < values.Length; i ++ )
		{
			G.WriteString( stream, values[i].Value.m_name );
			G.WriteString( stream, values[i].Value.m_value );
		}

		// Scene indices are saved counting only scenes whose m_isExcludedFromSaves flag is false, so saves skip
		// those scenes; ToGameSceneIndex maps them back.
		G.WriteInt( stream, ToSaveSceneIndex(m_sceneIndex) );
		G.WriteInt( stream, ToSaveSceneIndex(m_previousSceneIndex) );
		G.WriteInt( stream, m_playerIndex );

		// The party is saved as player uids, resolved again through FindPlayer on restore.
		G.WriteInt( stream, m_party.Length );
		for( int i = 0; i < m_party.Length; i ++ )
			G.WriteString( stream, m_party[i].m_uid );
		G.WriteBool( stream, m_isLocked );
		G.WriteBool( stream, m_isInventoryLocked );
		G.WriteBool( stream, m_isAnimationLocked );

		// Players, objects, scenes, dialogs and the scenario each write their own state, in the
		// same order Restore reads it.
		for( int i = 0; i < m_players.Length; i ++ )
			m_players[i].Save( stream );
		
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].Save( stream );
		
		for( int i = 0; i < m_scenes.Length; i ++ )
			m_scenes[i].Save( stream );
		
		for( int i = 0; i < m_dialogs.Length; i ++ )
			m_dialogs[i].Save( stream );

		m_scenario.Save( stream );
		
		// No music is saved as an empty name with volume 0; otherwise the volume goes out in
		// hundredths as a byte, so 0.75 becomes 75.
		if( m_playingMusic == null )
		{
			G.WriteString( stream, string.Empty );
			G.WriteByte( stream, 0 );
		}
		else
		{
			G.WriteString( stream, m_playingMusic.m_name );
			G.WriteByte( stream, ( byte )( m_playingMusic.m_volume * 100 ) );
		}
		
		stream.Dispose();
		return true;
	}

	/// <summary>
	/// Reset runs before any check, so a missing or rejected save still leaves the game reset. With
	/// isNewgame the file is the preset save LoadGameData wrote, such as "newgame1.sav" for index
	/// 1.
	/// </summary>
	public bool Restore( int index, bool isNewgame = false )
	{
		Reset();
		string prefix = isNewgame ? "newgame" : "game";
		string file = G.SaveFolder + prefix + index.ToString() + ".sav";
		if( G.FileExists( file ) == false )
			return false;

		Asset asset = G.OpenAsset(file );
		if( asset == null )
			return false;
		// Save files are read with compression on, although Save writes through a plain stream.
		asset.m_isCompressed = true; // compression=on

		if( asset.ReadInt() != 25 )
		{
			asset.Close();
			return false;
		}
		// The saved game name is read and ignored.
		asset.ReadString();
		// A save is rejected when its header values differ from the loaded game's m_saveFlag and m_saveId.
		if( asset.ReadBool() != m_saveFlag || asset.ReadInt( ) != m_saveId )
		{
			asset.Close();
			return false;
		}
		// The saved date is read and ignored.
		asset.ReadString();
		int vars = asset.ReadInt();
		// A variable name appearing twice, ignoring case, makes Dictionary.Add throw.
		for( int i = 0; i < vars; i ++ )
		{
			Variable variable = new Variable();
			variable.m_name = asset.ReadString();
			variable.m_value = asset.ReadString();
			m_variableByName.Add( variable.m_name, variable );
		}

		// A saved -1 maps back to -1, since no save index equals it.
		m_sceneIndex = ToGameSceneIndex( asset.ReadInt() );
		m_previousSceneIndex = ToGameSceneIndex( asset.ReadInt() );
		m_playerIndex = asset.ReadInt();
		
		string[] players = new string[asset.ReadInt()];
		for( int i = 0; i < players.Length; i ++ )
			players[i] = asset.ReadString();
		// The three lock flags are read and dropped, so after Restore they keep the values Reset
		// gave them.
		asset.ReadBool();
		asset.ReadBool();
		asset.ReadBool();

		for( int i = 0; i < m_players.Length; i ++ )
			m_players[i].Restore(asset);
		
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].Restore(asset);
		
		for( int i = 0; i < m_scenes.Length; i ++ )
			m_scenes[i].Restore(asset);

		for( int i = 0; i < m_dialogs.Length; i ++ )
			m_dialogs[i].Restore(asset);

		m_scenario.Restore(asset);
		
		// Rebuilds the party from the saved uids; an unknown uid becomes a null party entry.
		LayoutInventory( players );
		
		// Music resumes at the saved volume, so byte 75 gives 0.75.
		string musicName = asset.ReadString();
		float musicVolume = asset.ReadByte() / 100f;
		if( musicName != string.Empty )
		{
			PlayMusic( musicName, musicVolume );
		}

		asset.Close();

		// Loads the restored scene without exit or enter events; only event 16 is then sent to it.
		LoadCurrentScene();

		Scene scene = GetCurrentScene();
		if( scene != null )
			scene.FireEvent( 16, scene.m_uid, string.Empty, false, false, null );

		return true;
	}

	/// <summary>
	/// Settings are a format number 1 followed by key and value strings; an empty G.SettingsFile
	/// turns saving and loading off. Languages are stored by name, so they still match if the
	/// language list is reordered.
	/// </summary>
	public void SaveSettings( )
	{
		if( G.SettingsFile == string.Empty )
			return;
		
		Stream stream = new FileStream( G.SettingsFile, FileMode.OpenOrCreate, FileAccess.Write );
		if( stream == null )
			return;
		stream.SetLength( 0 );
		
		G.WriteInt( stream, 1 );

		G.WriteString( stream, "audioLanguage" );
		G.WriteString( stream, m_languages[m_audioLanguage] );
		G.WriteString( stream, "textLanguage" );
		G.WriteString( stream, m_languages[m_textLanguage] );
		G.WriteString( stream, "subtitle" );
		G.WriteString( stream, ( ( int )( m_subtitle ) ).ToString() );
		G.WriteString( stream, "sound" );
		G.WriteString( stream, m_soundVolume.ToString() );
		G.WriteString( stream, "voice" );
		G.WriteString( stream, m_voiceVolume.ToString() );
		G.WriteString( stream, "song" );
		G.WriteString( stream, m_songVolume.ToString() );
		G.WriteString( stream, "font" );
		G.WriteString( stream, m_fontSize.ToString() );
		G.WriteString( stream, "icon" );
		G.WriteString( stream, m_iconSize.ToString() );
		G.WriteString( stream, "quality" );
		G.WriteString( stream, ( ( int )( m_quality ) ).ToString() );
		G.WriteString( stream, "newgame" );
		G.WriteString( stream, m_optionNewgame.ToString() );

		stream.Dispose();
	}
	
	/// <summary>
	/// Pairs are read until the end of the stream, unknown keys are ignored and any format number
	/// but 1 aborts. A language name not found falls back to index 0, and a non-numeric value makes
	/// int.Parse throw.
	/// </summary>
	public void LoadSettings( )
	{
		if( G.SettingsFile == string.Empty )
			return;
		
		if( G.FileExists( G.SettingsFile ) == false )
			return;
		
		Stream stream = new FileStream( G.SettingsFile, FileMode.Open, FileAccess.Read );
		if( stream == null )
			return;

		if( G.ReadInt( stream ) != 1 )
		{
			stream.Dispose();
			return;
		}
		for( ; stream.Position < stream.Length; )
		{
			string key = G.ReadString( stream );
			string value = G.ReadString( stream );
			switch( key )
			{
			case "audioLanguage": //listener language
				m_audioLanguage = 0;
				for( int j = 0; j < m_languages.Length; j ++ )
					if( G.Compare( m_languages[j], value ) == 0 )
					{
						m_audioLanguage = j;
						break;
					}
				break;
			case "textLanguage": // text language
				m_textLanguage = 0;
				for( int j = 0; j < m_languages.Length; j ++ )
					if( G.Compare( m_languages[j], value ) == 0 )
					{
						m_textLanguage = j;
						break;
					}
				break;
			case "subtitle":
				m_subtitle = (SUBTITLE)int.Parse( value );
				break;
			case "sound":
				m_soundVolume = int.Parse( value );
				break;
			case "voice":
				m_voiceVolume = int.Parse( value );
				break;
			case "song":
				m_songVolume = int.Parse( value );
				break;
			case "font":
				m_fontSize = int.Parse( value );
				break;
			case "icon":
				m_iconSize = int.Parse( value );
				break;
			case "quality":
				m_quality = (QUALITY)int.Parse( value );
				// Quality 0 picks frame rate G.HighFrameRate and any other value picks G.LowFrameRate.
				Application.targetFrameRate = m_quality == QUALITY.HIGH ? G.HighFrameRate : G.LowFrameRate;
				break;
			case "newgame":
				m_optionNewgame = int.Parse( value );
				break;
			}
		}
		stream.Dispose();
	}

	public void Log( string msg )
	{
	}

	/// <summary>
	/// Nothing happens during a cinematic. Escape with the menu open acts as back: on page 1 it
	/// closes the menu unless m_noGame is set, on other pages it returns to page 1. Otherwise the
	/// held item is dropped, the inventory closed and page 1 opened.
	/// </summary>
	public void OpenMenu( bool escapeKey )
	{
		if( m_cinematicPlayer.IsPlaying() )
			return;
		// The menu is shown over the game without the UI when the UI is hidden or m_isInventoryLocked is set.
		bool noSave = IsUIVisible() == false || m_isInventoryLocked;
		if( escapeKey && m_menuGame.IsOpen( ) )
		{
			if( m_menuGame.m_page == 1 )
			{
				if( m_menuGame.m_noGame == false )
					m_menuGame.Close();
			}
			else
				m_menuGame.Show(1, m_menuGame.m_noGame, noSave, false);
		}
		else
		{
			m_heldItem = null;
			m_isInventoryOpen = false;
			m_menuGame.Show(1, false, noSave, false);
		}
	}

	/// <summary>
	/// Returns true only when every check passes: no pause, cinematic, menu, dialog, lock, fade or
	/// shake, a current player placed in a scene that is not a tracking shot, and the player idle
	/// or walking as tested below.
	/// </summary>
	public bool IsUIVisible( )
	{
		if( m_isPaused )
			return false;
		if( m_cinematicPlayer.IsPlaying() )
			return false;
		if( G.Game.m_menuGame.IsOpen() )
			return false;
		if( G.Game.m_menuDialog.IsOpen() )
			return false;
		if( IsLocked() )
			return false;
		if( m_fade != 0 || m_shake != 0)
			return false;
		Player player = GetCurrentPlayer();
		if( player == null || player.m_sceneObj == null )
			return false;

		if( player.m_sceneObj.m_scene.m_isTrackingShot )
			return false;
		
		// When m_walkState is 1, the UI shows only while m_ignoreLock holds and m_turnIndex is -1.
		if( player.m_sceneObj.m_walkState == 1 )
		{
			if( player.m_sceneObj.m_ignoreLock == false || player.m_sceneObj.m_turnIndex != -1 )
				return false;
		}

		// A player message at stage 2 hides the UI.
		if( player.m_sceneObj.m_message != null && player.m_sceneObj.m_message.m_stage == 2 )
			return false;
		// Any animation other than the placement's stop or walk animation hides the UI.
		if( player.m_sceneObj.m_anim != null )
		{
			string animName = player.m_sceneObj.m_anim.m_name;
			if( animName != player.m_sceneObj.m_stopAnim && animName != player.m_sceneObj.m_walkAnim )
				return false;
		}

		return true;
	}

	public bool IsLocked( )
	{
		return m_isLocked || m_isAnimationLocked;
	}

	public bool IsMusicPlaying( )
	{
		return m_playingMusic != null;
	}

	/// <summary>
	/// With a duration the stop is deferred: Draw fades from the current volume to 0 and then
	/// stops; without one the music stops now and any running fade is cancelled.
	/// </summary>
	public void StopMusic( float fadeDuration = 0 )
	{
		if( m_playingMusic == null )
			return;
		if( fadeDuration > 0 )
		{
			m_musicFadeMode = 1;
			m_musicFadeElapsed = 0;
			m_musicFadeDuration = fadeDuration;
			m_musicFadeFrom = m_playingMusic.GetVolume();
			m_musicFadeTo = 0;
		}
		else
		{
			m_musicFadeMode = 0;
			m_playingMusic.Stop();
		}
	}

	/// <summary>
	/// With a duration, Draw moves the volume linearly to the target and leaves the music playing;
	/// without one the volume changes at once.
	/// </summary>
	public void SetMusicVolume( float volume, float fadeDuration )
	{
		if( m_playingMusic == null )
			return;
		if( fadeDuration > 0 )
		{
			m_musicFadeMode = 2;
			m_musicFadeElapsed = 0;
			m_musicFadeDuration = fadeDuration;
			m_musicFadeFrom = m_playingMusic.GetVolume();
			m_musicFadeTo = volume;
		}
		else
			m_playingMusic.SetVolume( volume );
	}

	/// <summary>
	/// Any current music stops at once, even when name is empty; m_music is reused by renaming it,
	/// and the result is whatever Sound.Play returns.
	/// </summary>
	public bool PlayMusic( string name, float volume = 1.0f )
	{
		StopMusic(0f);
		if( name != string.Empty )
		{
			m_music.m_name = name;
			return m_music.Play(volume);
		}
		return false;
	}

	public void StopVoice( )
	{
		if( m_playingVoice != null )
		{
			m_playingVoice.Stop();
		}
	}

	/// <summary>
	/// Stops the playing voice first, then reuses m_voice at full volume; an empty name only stops.
	/// </summary>
	public bool PlayVoice( string name )
	{
		StopVoice();
		if( name != string.Empty )
		{
			m_voice.m_name = name;
			return m_voice.Play( 1f );
		}
		return false;
	}

	public void StopAllSounds( )
	{
		// Stop must remove the sound from m_playingSounds, or this loop never ends.
		while( m_playingSounds.Count > 0 )
			m_playingSounds[m_playingSounds.Count - 1].Stop( );
	}

	/// <summary>
	/// An empty name returns null without a lookup; otherwise case is ignored.
	/// </summary>
	public Sound FindSound( string name )
	{
		if( name == string.Empty )
			return null;
		Sound value;
		if( m_soundByName.TryGetValue( name, out value ) == false )
			return null;
		return value;
	}

	public int ToGameSceneIndex( int iSaveScene )
	{
		// ToGameSceneIndex and ToSaveSceneIndex are inverses over scenes whose m_isExcludedFromSaves flag is false; both return -1 when
		// nothing matches.
		int saveIndex = 0;
		// With scenes A (excluded), B, C (excluded), D, save index 0 is B and save index 1 maps
		// back to game index 3.
		for( int i = 0; i < m_scenes.Length; i ++ )
		{
			if( m_scenes[i].m_isExcludedFromSaves )
				continue;
			if( saveIndex == iSaveScene )
				return i;
			saveIndex ++;
		}
		return -1;
	}
	
	public int ToSaveSceneIndex( int iGameScene )
	{
		// Continuing that example, game index 3 gives save index 1, and an excluded scene such as
		// A gives -1 because the loop skips it before comparing.
		int saveIndex = 0;
		for( int i = 0; i < m_scenes.Length; i ++ )
		{
			if( m_scenes[i].m_isExcludedFromSaves )
				continue;
			if( i == iGameScene )
				return saveIndex;
			saveIndex ++;
		}
		return -1;
	}

	/// <summary>
	/// Each Find method returns null for an empty or unknown uid, and each lookup ignores case.
	/// </summary>
	public Scene FindScene( string uid )
	{
		if( uid == string.Empty )
				return null;
		Scene value;
		if( m_sceneByUid.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Obj FindObj( string uid )
	{
		if( uid == string.Empty )
			return null;
		Obj value;
		if( m_objByUid.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Dialog FindDialog( string uid )
	{
		if( uid == string.Empty )
			return null;
		Dialog value;
		if( m_dialogByUid.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Player FindPlayer( string uid )
	{
		if( uid == string.Empty )
			return null;
		Player value;
		if( m_playerByUid.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}
	
	public Cinematic FindCinematic( string uid )
	{
		if( uid == string.Empty )
			return null;
		Cinematic value;
		if( m_cinematicByUid.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Effect FindEffect( string uid )
	{
		if( uid == string.Empty )
			return null;
		Effect value;
		if( m_effectByUid.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	/// <summary>
	/// Only finds variables already in the dictionary; it never creates one.
	/// </summary>
	public Variable FindVariable( string name )
	{
		if( name == string.Empty )
			return null;
		Variable value;
		if( m_variableByName.TryGetValue( name, out value ) == false )
			return null;
		return value;
	}

	/// <summary>
	/// Slot 0, the m_dump player that LoadEntries creates.
	/// </summary>
	public Player GetDumpPlayer( )
	{
		return m_players[0];
	}

	public Scene GetCurrentScene( )
	{
		return m_sceneIndex == -1 ? null : m_scenes[m_sceneIndex];
	}

	public Player GetCurrentPlayer( )
	{
		return m_playerIndex == -1 ? null : m_players[m_playerIndex];
	}

	/// <summary>
	/// Null when no loaded player uses a router, or when there is no current player or it has no
	/// placement in the scene.
	/// </summary>
	public Router GetRouter( )
	{
		if( !G.Game.m_needDoors )
			return null;
		Player player = G.Game.GetCurrentPlayer();
		if( player == null || player.m_sceneObj == null )
			return null;
		return player.GetRouter();
	}

	/// <summary>
	/// Used after Restore: loads the current scene's content and reattaches the player without
	/// unloading another scene or firing events, unlike ChangeScene.
	/// </summary>
	public void LoadCurrentScene( )
	{
		if( m_sceneIndex == -1 )
			return;

		m_scenes[m_sceneIndex].LoadContent( );
		Player player = GetCurrentPlayer();
		if( player != null )
		{
			player.m_sceneObj = m_scenes[m_sceneIndex].FindSceneObj( player.m_obj );
		}
		
		// look for obj overlaps
		if( player != null && player.m_sceneObj != null )
		{
			// Making the player's object visible here also clears its visibility in every other
			// scene.
			SetObjVisible( m_scenes[m_sceneIndex].m_uid, player.m_sceneObj.m_obj.m_uid, true );
		}
		
		for( int i = 0; i < m_scenes[m_sceneIndex].m_objs.Length; i ++ )
		{
			m_scenes[m_sceneIndex].m_objs[i].UpdateRects( );
		}
	}

	/// <summary>
	/// The uid is matched with G.Compare in scene order. An unknown uid still runs the exit side:
	/// the old scene gets its exit event and unloads, no scene becomes current, and the current
	/// player loses its placement.
	/// </summary>
	public void ChangeScene( string uid, bool callEnterExitEvents = true, bool callSwitchEvent = false )
	{
		int sceneIndex = -1;
		for( int i = 0; i < m_scenes.Length; i ++ )
		{
			if( G.Compare( m_scenes[i].m_uid, uid ) == 0 )
			{
				sceneIndex = i;
				break;
			}
		}
		Scene nextScene = sceneIndex == -1 ? null : m_scenes[sceneIndex];
		
		if( m_sceneIndex != -1)
		{
			// Event 15 fires while the old scene is still loaded, before UnloadContent.
			if( callEnterExitEvents )
				m_scenes[m_sceneIndex].FireEvent( 15, m_scenes[m_sceneIndex].m_uid, string.Empty, false, false, null );
			// UnloadContent receives the next scene, which is null for an unknown uid.
			m_scenes[m_sceneIndex].UnloadContent( nextScene );
		}

		m_previousSceneIndex = m_sceneIndex;
		m_sceneIndex = sceneIndex;
		if( m_sceneIndex != -1 )
		{
			m_scenes[m_sceneIndex].LoadContent( );
		}
		
		Player player = GetCurrentPlayer();
		if( player != null )
		{
			if( m_sceneIndex == -1 )
				player.m_sceneObj = null;
			else
				player.m_sceneObj = m_scenes[m_sceneIndex].FindSceneObj(player.m_obj);
		}
		if( m_sceneIndex != -1 && player != null && player.m_sceneObj != null )
		{
			SetObjVisible( m_scenes[m_sceneIndex].m_uid, player.m_sceneObj.m_obj.m_uid, true );
		}
		if( m_sceneIndex != -1 )
		{
			for( int i = 0; i < m_scenes[m_sceneIndex].m_objs.Length; i ++ )
			{
				m_scenes[m_sceneIndex].m_objs[i].UpdateRects( );
			}
		}

		// Event 12 follows callEnterExitEvents and event 13 follows callSwitchEvent.
		if( m_sceneIndex != -1)
		{
			if( callEnterExitEvents )
				m_scenes[m_sceneIndex].FireEvent( 12, m_scenes[m_sceneIndex].m_uid, string.Empty, false, false, null );
			if( callSwitchEvent )
				m_scenes[m_sceneIndex].FireEvent( 13, m_scenes[m_sceneIndex].m_uid, string.Empty, false, false, null );
		}
		
		// Rectangles are recomputed again after the events, so anything their handlers moved is
		// current before FinishEntering.
		if( m_sceneIndex != -1 )
		{
			for( int i = 0; i < m_scenes[m_sceneIndex].m_objs.Length; i ++ )
			{
				m_scenes[m_sceneIndex].m_objs[i].UpdateRects( );
			}
			m_scenes[m_sceneIndex].FinishEntering( );
		}
	}

	/// <summary>
	/// The search starts at 1, so the m_dump player at slot 0 can never be selected; an unknown uid
	/// changes nothing.
	/// </summary>
	public void SwitchPlayer( string uid )
	{
		int playerIndex = -1;
		for( int i = 1; i < m_players.Length; i ++ )
		{
			if( G.Compare( m_players[i].m_uid, uid ) == 0 )
			{
				playerIndex = i;
				break;
			}
		}
		if( playerIndex == -1 )
			return;

		Scene current = GetCurrentScene();
		Scene last = m_players[playerIndex].m_lastScene;
		Obj obj = m_players[playerIndex].m_obj;
		SceneObj sceneObj = null;
		// The incoming player's placement is looked up in the scene it last left, or else in the
		// current scene.
		if( last != null )
			sceneObj = last.FindSceneObj( obj );
		else if( current != null )
			sceneObj = current.FindSceneObj( obj );
		
		// The outgoing player remembers the current scene and its position for a later switch
		// back; its m_sceneObj must be set at this point.
		if( m_playerIndex != -1 )
		{
			m_players[m_playerIndex].UnloadContent();
			m_players[m_playerIndex].m_lastScene = current;
			m_players[m_playerIndex].m_lastX1K = m_players[m_playerIndex].m_sceneObj.m_x1K;
			m_players[m_playerIndex].m_lastY1K = m_players[m_playerIndex].m_sceneObj.m_y1K;
			m_players[m_playerIndex].m_sceneObj = null;
		}
		
		m_playerIndex = playerIndex;
		m_isInventoryOpen = false;
		m_players[m_playerIndex].LoadContent( );
		m_players[m_playerIndex].m_sceneObj = sceneObj;
		FireSwitchPlayerEvent( m_players[m_playerIndex] );
		
		// A player in another scene starts a fade: 0.3 s darkening, no black hold, 0.15 s
		// clearing, and step 2 changes scene with only the switch event while restoring the
		// remembered position.
		if( sceneObj != null && sceneObj.m_scene != current )
		{
			m_fadeSwitchesScene = true;
			m_fadeCallsEnterExitEvents = false;
			m_fadeCallsSwitchEvent = true;
			m_fadeRestoresPosition = true;
			m_fadeName = sceneObj.m_scene.m_uid;
			m_fadeDarkenDuration = 0.3f;
			m_fadeBlackDuration = 0;
			m_fadeClearDuration = m_fadeDarkenDuration / 2f;
			m_fadeElapsed = 0;
			m_fade = 1;
		}
		
		LayoutInventory(null);
	}

	/// <summary>
	/// A null argument keeps m_party; any array rebuilds it from uids through FindPlayer.
	/// </summary>
	public void LayoutInventory( string[] players )
	{
		if( players != null )
		{
			m_party = new Player[players.Length];
			for( int i = 0; i < m_party.Length; i ++ )
				m_party[i] = FindPlayer( players[i] );
		}
		
		Player mainPlayer = null;
		for( int i = 0; i < m_party.Length; i ++ )
		{
			if( m_party[i] == GetCurrentPlayer() )
			{
				mainPlayer = GetCurrentPlayer();
				break;
			}
		}
		// The current player gets no party slot when it is in the party.
		int partySlotCount = m_party.Length;
		if( partySlotCount > 0 && mainPlayer != null )
			partySlotCount --;
		int availableWidth = m_viewRect.width - m_iconWidth;
		int viewHeight = m_viewRect.height;
		// A 1280-wide view with 128-pixel icons gives 1152 available, 10 slots and 9 across the
		// bottom row; a party of three including the current player needs 2 party slots, leaving
		// 10 - 2 - 4 = 4 item slots, and the row is centred with gap (1280 - 9 * 128) / 2 = 64.
		// Fewer than 0 item slots is clamped to 0.
		int iSlots = ( availableWidth / m_iconWidth ) + 1;
		int iScroll = iSlots - 1;
		m_itemSlotCount = iSlots - partySlotCount - 4;
		if( m_itemSlotCount < 0 )
			m_itemSlotCount = 0;
		int iHorizontalGap = ( m_viewRect.width - ( iScroll * m_iconWidth ) ) / 2;

		int iVerticalGap = 10;
		// In the example the left arrow is slot 0 and the right arrow slot 5.
		m_leftArrowSlot = 0;
		m_rightArrowSlot = m_itemSlotCount + 1;

		m_slotRects = new Rectangle[iSlots];
		// Every slot sits in one row 10 pixels above the view bottom; the corner slot's y is
		// overridden below.
		for( int i = 0; i < m_slotRects.Length; i ++ )
		{
			m_slotRects[i].y = viewHeight - m_iconHeight - iVerticalGap;
			m_slotRects[i].height = m_iconHeight;
		}
		// In the example the left arrow sits at x 64, items at 192 through 576, and the right
		// arrow at 704.
		m_slotRects[0].x = iHorizontalGap;
		m_slotRects[0].width = m_iconWidth;
		for( int i = 0; i < m_itemSlotCount; i ++ )
		{
			m_slotRects[i + 1].x = m_slotRects[i].Right();
			m_slotRects[i + 1].width = m_iconWidth;
		}
		if( m_itemSlotCount + 1 < iSlots )
		{
			m_slotRects[m_itemSlotCount + 1].x = m_slotRects[m_itemSlotCount].Right();
			m_slotRects[m_itemSlotCount + 1].width = m_iconWidth;
		}
		// Party slots follow the right arrow and keep m_party's order without the main player; FindPartyPlayerAt
		// counts the slots the same way.
		for( int i = m_itemSlotCount + 2, j = 0; j < m_party.Length && i < iSlots; j ++ )
		{
			if( m_party[j] == mainPlayer )
				continue;
			m_slotRects[i].x = m_slotRects[i - 1].Right();
			m_slotRects[i].width = m_iconWidth;
			i ++;
		}
		// The last slot sits in a top corner, on the left when m_isCornerSlotOnLeft is set, and its centre is
		// where taken items fly.
		if( iSlots - 3 >= 0 )
		{
			// The menu slot follows slot iSlots - 3; in the example it sits at 1088 and ends at
			// 1216, where the centred row ends.
			m_slotRects[iSlots - 2].x = m_slotRects[iSlots - 3].Right();
			m_slotRects[iSlots - 2].width = m_iconWidth;
		}
		// The corner slot is 10 pixels from the top and from one side, at x 1142 on the right in
		// the example.
		if( m_isCornerSlotOnLeft )
			m_slotRects[iSlots - 1].x = 10;
		else
			m_slotRects[iSlots - 1].x = m_viewRect.width - m_iconWidth - 10;
		m_slotRects[iSlots - 1].width = m_iconWidth;
		m_slotRects[iSlots - 1].y = 10;
		
		m_takeTargetX = m_slotRects[iSlots - 1].Centre().x;
		m_takeTargetY = m_slotRects[iSlots - 1].Centre().y;
	}

	/// <summary>
	/// Hiding drops the object from the cursor and clears its placements; showing then makes only
	/// the placement in the given scene visible, the current scene when uidScene is empty.
	/// </summary>
	public void SetObjVisible( string uidScene, string uidObj, bool visible )
	{
		Obj obj = FindObj( uidObj );
		if( obj == null )
			return;

		if( visible == false )
		{
			if( m_heldItem == obj )
				m_heldItem = null;
		}
		
		for( int i = 0; i < m_scenes.Length; i ++ )
		{
			for( int j = 0; j < m_scenes[i].m_objs.Length; j ++ )
			{
				if( m_scenes[i].m_objs[j].m_obj == obj )
				{
					// The visibility of every scene placement of the object is cleared before
					// the one in the given scene is set to 1.
					m_scenes[i].m_objs[j].m_visibility = 0;
					// Only the first placement of the object in each scene is cleared.
					break;
				}
			}
		}
		
		if( visible == false )
			return;
		
		// A killed object stays hidden, as does one held by a non-built-in owner; otherwise it
		// becomes visible in the target scene and its built-in owner, if any, loses the item.
		if( obj.m_isKilled )
			return;

		if( obj.FindOwner() != null && obj.FindOwner().IsBuiltIn() == false )
			return;

		Scene scene = uidScene == string.Empty ? GetCurrentScene() : FindScene( uidScene );
		if( scene != null )
		{
			SceneObj sceneObj = scene.FindSceneObj( uidObj );
			if( sceneObj != null )
			{
				sceneObj.m_visibility = 1;
				if( obj.FindOwner() != null )
					obj.FindOwner().RemoveItem( obj );
			}
		}
	}

	/// <summary>
	/// An empty scene uid means the current scene.
	/// </summary>
	public SceneObj FindSceneObj( string uidScene, string uidObj )
	{
		if( uidObj == string.Empty )
			return null;
		Scene scene = uidScene == string.Empty ? GetCurrentScene() : FindScene( uidScene );
		if( scene == null )
			return null;
		return scene.FindSceneObj( uidObj );
	}

	/// <summary>
	/// Any open dialog is quit first. An unknown sentence id falls back to the root, and when the
	/// root has no shown choices but opening ids exist, one of them is picked at random. The start
	/// script runs before the first sentence is shown.
	/// </summary>
	public void StartDialog( string uid, int idSentence )
	{
		QuitDialog();
		Dialog dialog = FindDialog( uid );
		if( dialog == null )
			return;
		
		m_menuDialog.m_sentence = dialog.FindSentence( idSentence );
		if( m_menuDialog.m_sentence == null )
			m_menuDialog.m_sentence = dialog.m_root;
		if( m_menuDialog.m_sentence == dialog.m_root && dialog.m_root.CountShownChoices() == 0 && dialog.m_openingIds.Length > 0 )
		{
			// choosePreset
			int sentenceId = dialog.m_openingIds[G.Random(dialog.m_openingIds.Length)];
			m_menuDialog.m_sentence = dialog.FindSentence(sentenceId);
		}
		m_menuDialog.m_dialogsStarted ++;
		m_menuDialog.m_dialog = dialog;
		m_menuDialog.m_dialog.m_onStart.Run();
		m_menuDialog.Next(m_menuDialog.m_sentence, true, true);
	}

	public void QuitDialog( )
	{
		m_heldItem = null;
		m_isInventoryOpen = false;
		m_menuDialog.Quit();
	}

	public bool IsDialogOpen( )
	{
		return m_menuDialog.IsOpen();
	}

	/// <summary>
	/// Reports the box's m_isResolved flag; an unknown id gives false.
	/// </summary>
	public bool IsBoxStarted( int id )
	{
		Box box = m_scenario.FindBox( id );
		if( box == null )
			return false;
		return box.m_isResolved;
	}

	/// <summary>
	/// The flight starts at the player's m_fineRect centre divided by 10, so (6400, 3200) gives
	/// (640, 320); without a scene, player or placement nothing is queued.
	/// </summary>
	public void AddTaker( Obj obj )
	{
		Taker entity = new Taker();
		entity.m_obj = obj;
		Scene scene = GetCurrentScene();
		Player player = GetCurrentPlayer();
		if( scene != null && player != null && player.m_sceneObj != null )
		{
			Point point = player.m_sceneObj.m_fineRect.Centre();
			entity.m_x = point.x / 10;
			entity.m_y = point.y / 10;
			m_takers.Add( entity );
		}
	}

	/// <summary>
	/// Only answers while the inventory is open and the point is inside m_viewRect, counting party
	/// slots from m_itemSlotCount + 2 and skipping the current player exactly as LayoutInventory
	/// does.
	/// </summary>
	public Player FindPartyPlayerAt( int xView, int yView )
	{
		if( m_isInventoryOpen == false )
			return null;
		if( G.Game.m_viewRect.Contains( xView, yView ) == false )
			return null;
		
		Player current = GetCurrentPlayer();
		Player mainPlayer = null;
		for( int i = 0; i < m_party.Length; i ++ )
		{
			if( m_party[i] == current )
			{
				mainPlayer = current;
				break;
			}
		}
		
		int slot = m_itemSlotCount + 2;
		for( int i = 0; i < m_party.Length; i ++ )
		{
			if( m_party[i] == mainPlayer )
				continue;
			Rectangle slotRect = m_slotRects[slot++];
			if( slotRect.Contains( xView, yView ) == true )
				return m_party[i];
		}
		return null;
	}

	/// <summary>
	/// Sends event type 1 with the object's uid to the current scene, every object and the current
	/// player, with m_eventSubObj holding the touched sub-object meanwhile.
	/// </summary>
	public void FireTouchEvent( Obj obj, SubObj subObj )
	{
		Scene scene = GetCurrentScene();
		Player player = GetCurrentPlayer();
		m_eventSubObj = subObj;
		if( scene != null )
			scene.FireEvent( 1, obj.m_uid, string.Empty, false, false, null );
		
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].FireEvent( 1, obj.m_uid, string.Empty, false, false );

		if( player != null )
			player.FireEvent( 1, obj.m_uid, string.Empty, false, false );
		m_eventSubObj = null;
	}

	/// <summary>
	/// Same dispatch as FireTouchEvent with event type 2.
	/// </summary>
	public void FireUseEvent( Obj obj, SubObj subObj )
	{
		Scene scene = GetCurrentScene();
		Player player = GetCurrentPlayer();
		m_eventSubObj = subObj;
		if( scene != null )
			scene.FireEvent( 2, obj.m_uid, string.Empty, false, false, null );
		
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].FireEvent( 2, obj.m_uid, string.Empty, false, false );

		if( player != null )
			player.FireEvent( 2, obj.m_uid, string.Empty, false, false );
		m_eventSubObj = null;
	}

	/// <summary>
	/// Event type 5 with both uids goes to the scene, then the objects, then the player. Once
	/// handled, the remaining objects are still called but with handled set to true, and the player
	/// is skipped.
	/// </summary>
	public void FireGiveEvent( Obj objA, Obj objB, SubObj subObj, bool twice )
	{
		Scene scene = GetCurrentScene();
		Player player = GetCurrentPlayer();
		m_eventSubObj = subObj;
		bool handled = false;
		if( scene != null && scene.FireEvent( 5, objA.m_uid, objB.m_uid, handled, twice, null ) == true )
			handled = true;
		if( handled == false )
			for( int i = 0; i < m_objs.Length; i ++ )
				if( m_objs[i].FireEvent( 5, objA.m_uid, objB.m_uid, handled, twice ) == true )
					handled = true;

		if( handled == false && player != null && player.FireEvent( 5, objA.m_uid, objB.m_uid, handled, twice ) == true )
			handled = true;
		m_eventSubObj = null;
	}

	/// <summary>
	/// Event type 21 with the incoming player's uid goes to the scene, every object, the current
	/// player and the given player.
	/// </summary>
	public void FireSwitchPlayerEvent( Player player )
	{
		Scene scene = GetCurrentScene();
		Player current = GetCurrentPlayer();
		if( scene != null )
			scene.FireEvent( 21, player.m_uid, string.Empty, false, false, null );
		
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].FireEvent( 21, player.m_uid, string.Empty, false, false );

		if( current != null )
			current.FireEvent( 21, player.m_uid, string.Empty, false, false );
		player.FireEvent( 21, player.m_uid, string.Empty, false, false );
	}

	/// <summary>
	/// Event type 23 carries the plugin name to the scene, every object and the current player.
	/// </summary>
	public void FirePluginEvent( string name )
	{
		Scene scene = GetCurrentScene();
		if( scene != null )
			scene.FireEvent( 23, name, string.Empty, false, false, null );
		
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].FireEvent( 23, name, string.Empty, false, false );

		Player player = GetCurrentPlayer();
		if( player != null )
			player.FireEvent( 23, name, string.Empty, false, false );
	}

	/// <summary>
	/// Steps are capped at 0.025 s, so a 0.1 s hitch advances the game by only 0.025 s.
	/// </summary>
	public void Update( )
	{
		m_deltaTime = Time.deltaTime;
		if( m_deltaTime > 0.025f )
			m_deltaTime = 0.025f;
		m_time += m_deltaTime;
		
		// P or Space toggles pause except during a cinematic; a paused frame returns below, so
		// even Escape and sound updates wait.
		if( m_cinematicPlayer.IsPlaying() == false )
		{
			if( Input.GetKeyDown( KeyCode.P ) || Input.GetKeyDown( KeyCode.Space ) )
				m_isPaused = !m_isPaused;
		}
		if( m_isPaused )
			return;
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
			OpenMenu(true);
		// A Sound's Update may remove it from m_playingSounds, handled by the index step-back
		// below.
		if( m_playingMusic != null )
			m_playingMusic.Update( );
		if( m_otherMusic != null )
			m_otherMusic.Update( );
		if( m_playingVoice != null )
			m_playingVoice.Update();
		for( int i = 0; i < m_playingSounds.Count; i ++ )
		{
			// Update returns true when the sound removed itself from the list, so the index steps
			// back.
			if( m_playingSounds[i].Update() )
				i --;
		}
		m_input.Update();
		// Only one mode updates per frame: the menu first, then a cinematic, otherwise the
		// scenario, dialog and current scene.
		if( m_menuGame.IsOpen() )
		{
			m_menuGame.Update();
		}
		else if( m_cinematicPlayer.IsPlaying() )
		{
			m_cinematicPlayer.Update();
		}
		else
		{
			m_scenario.Update( );
			m_menuDialog.Update();
			if( m_sceneIndex != -1 )
				m_scenes[m_sceneIndex].Update();
		}
	}

	/// <summary>
	/// Runs only with a main camera: the frame texture becomes the render target, Draw fills it,
	/// debug text goes at (10, 10), then the device presents.
	/// </summary>
	public void Render( )
	{
		if( Camera.main != null )
		{
			RenderTexture frameBefore = G.GetFrameTexture( );
			G.SetRenderTarget(frameBefore);

			// STATE
			Draw( );

			if( m_debugText.Length > 0 )
				G.GetFont( ).Draw( m_debugText, 10, 10, Color.white, 1.0f );
			
			// RENDER LAYERS
			G.Device.Present();
		}
	}

	/// <summary>
	/// The menu and cinematics replace everything else, including the fade, shake and music fade
	/// further down, which therefore stand still while either is shown.
	/// </summary>
	public void Draw( )
	{
		if( m_menuGame.IsOpen() )
		{
			m_menuGame.Draw();
			if( m_menuGame.ShowsCursor() && m_cursorSprite.m_material != null )
				G.Device.Draw( m_cursorSprite.m_material, m_cursorSprite.m_rect, 1.0f );
			return;
		}
		if( m_cinematicPlayer.IsPlaying() )
		{
			m_cinematicPlayer.Draw();
			return;
		}

		Scene scene = GetCurrentScene();
		// With no current scene the frame is cleared.
		if( scene == null )
			G.ClearFrame();
		else
		{
			scene.Draw();
			scene.DrawOverlay();
		}
		
		bool isUIVisible = IsUIVisible();
		Player player = GetCurrentPlayer();

		// inventory bar
		if( m_isInventoryOpen )
		{
			if( m_inventoryBarSprite != null )
			{
				// Tile width follows the bar sprite's shape: a 512x128 sprite with 160-pixel icons
				// gives 4 tiles of 640 pixels, repeated from x 0 across the view.
				int tiles = m_inventoryBarSprite.m_width / m_inventoryBarSprite.m_height;
				int tileWidth = m_iconWidth * tiles;
				int tileX = 0;
				while( tileX < m_viewRect.width )
				{
					Rectangle tileRect = new Rectangle( tileX, m_viewRect.height - m_iconHeight - 10, tileWidth, m_iconHeight );
					G.Device.Draw( m_inventoryBarSprite.m_material, tileRect, 1.0f );
					tileX += tileWidth;
				}
			}
			// Arrows light up when items lie beyond the visible slots: 7 items, 4 slots and scroll
			// 2 light both, since 2 > 0 and 7 - 2 = 5 > 4.
			bool canScroll = player != null && player.m_inventory.Count > m_itemSlotCount;
			bool canScrollLeft = false;
			bool canScrollRight = false;
			if( canScroll )
			{
				if( player.m_inventoryScroll > 0 )
					canScrollLeft = true;
				if( player.m_inventory.Count - player.m_inventoryScroll > m_itemSlotCount )
					canScrollRight = true;
			}
			// Slots after both arrows use the party sprite, except the last two, which get the
			// menu and inventory sprites; zero-width slots are skipped.
			int arrows = 0;
			for( int i = 0; i < m_slotRects.Length; i ++ )
			{
				if( m_slotRects[i].width == 0 )
					continue;
				Sprite icon;
				if( i == m_leftArrowSlot )
				{
					icon = canScrollLeft ? m_leftArrowSprite : m_leftArrowOffSprite;
					arrows ++;
				}
				else if( i == m_rightArrowSlot )
				{
					icon = canScrollRight ? m_rightArrowSprite : m_rightArrowOffSprite;
					arrows ++;
				}
				else if( i == m_slotRects.Length - 1 )
					icon = m_inventoryIconSprite;
				else if( i == m_slotRects.Length - 2 )
					icon = m_menuSlotSprite;
				else if( arrows == 2 )
					icon = m_partySlotSprite;
				else
					icon = m_itemSlotSprite;
				G.Device.Draw( icon.m_material, m_slotRects[i], 1.0f );
			}
		}
		else if( m_menuDialog.IsOpen() )
		{
			// While a dialog is open the corner shows the skip icon only when enabled, the dialog
			// offers choices and it is not locked.
			if( m_isSkipIconVisible && m_menuDialog.m_offersChoices && m_menuDialog.m_isLocked == false && m_slotRects[m_slotRects.Length - 1].width > 0 )
				G.Device.Draw( m_skipIconSprite.m_material, m_slotRects[m_slotRects.Length - 1], 1.0f );
		}
		else if( m_isInventoryLocked == false && m_slotRects[m_slotRects.Length - 1].width > 0 )
		{
			// Otherwise the corner shows the inventory icon when it is visible, or when the UI is
			// visible and the pointer has been held down for more than 0.5 s.
			if( m_isInventoryIconVisible )
				G.Device.Draw( m_inventoryIconSprite.m_material, m_slotRects[m_slotRects.Length - 1], 1.0f );
			else if( isUIVisible && m_input.IsDown && m_time - m_input.DownTime > 0.5f )
				G.Device.Draw( m_inventoryIconSprite.m_material, m_slotRects[m_slotRects.Length - 1], 1.0f );
		}

		if( player != null )
			player.Draw();

		// taken objects fly to the inventory
		for( int i = 0; i < m_takers.Count; i ++ )
		{
			// m_startTime is 0 before a taker starts, negative while the first one waits (holding
			// the negated wait start), and positive once it flies. The first taker waits 0.5 s;
			// taker i starts i * 0.5 s after the one before it started.
			bool done = false;
			Taker taker = m_takers[i];
			// A taker whose icon has no texture is dropped at once.
			if( taker.m_obj.m_icon.m_texture == null )
				done = true;
			else if( taker.m_startTime > 0f )
			{
				// The flight lasts 2 s on an eased curve; size peaks at 0.5 + 0.75 = 1.25 times
				// two icons mid-flight, 320 pixels for 128-pixel icons, while opacity falls from 1
				// to 0.
				float duration = 2f;
				float progress = G.Clamp( ( m_time - taker.m_startTime ) / duration );
				progress = G.Ease( progress, 0f, 1f, true, true );
				float scale = 0.5f + Mathf.Sin( progress * Mathf.PI ) * 0.75f;
				int takerX = taker.m_x + (int)( ( m_takeTargetX - taker.m_x ) * progress );
				int takerY = taker.m_y + (int)( ( m_takeTargetY - taker.m_y ) * progress );
				int takerWidth = (int)( G.Game.m_iconWidth * 2 * scale );
				int takerHeight = (int)( G.Game.m_iconHeight * 2 * scale );
				Rectangle takerRect = new Rectangle( takerX - takerWidth / 2, takerY - takerHeight / 2, takerWidth, takerHeight );
				G.Device.Draw( taker.m_obj.m_icon.m_material, takerRect, 1f - progress );
				if( progress == 1f )
					done = true;
			}
			else if( i == 0 )
			{
				if( taker.m_startTime == 0f )
					taker.m_startTime = -m_time;
				else if( m_time - -taker.m_startTime > 0.5f )
					taker.m_startTime = m_time;
			}
			else if( m_takers[i - 1].m_startTime > 0f && m_time - m_takers[i - 1].m_startTime > i * 0.5f )
				taker.m_startTime = m_time;
			if( done )
			{
				m_takers.RemoveAt( i );
				i --;
			}
		}
		
		string commandText = string.Empty;
		SceneLabel label = null;
		Obj objHov = null;
		SubObj subObjHov = null;
		Player playerHov = null;
		SceneDoor door = null;

		// Hover lookups run only when unlocked, and the scene-based ones only when no dialog is
		// open.
		if( IsLocked() == false )
		{
			// labels first in order to hide objects behind texts
			if( scene != null && m_menuDialog.IsOpen() == false )
			{
				// The last argument of FindLabelAt splits labels into this pass, checked before
				// objects, and the later pass checked after them.
				label = scene.FindLabelAt( m_sceneX, m_sceneY, true );
				if( label != null )
					commandText = label.m_title.GetText();
			}

			// objects
			if( label == null )
			{
				if( scene != null && m_menuDialog.IsOpen() == false )
				{
					// The last argument is true only when nothing is held.
					SceneObj sceneObj = scene.FindSceneObjAt( m_sceneX, m_sceneY, m_heldItem == null );
					if( sceneObj != null )
					{
						objHov = sceneObj.m_obj;
						subObjHov = scene.FindSubObjAt( sceneObj, m_sceneX, m_sceneY );
					}
				}
				
				// look for emanations
				if( objHov == null && player != null )
					objHov = player.FindItemAt( m_screenX, m_screenY );
				
				// Scene placements win over inventory items, whose lookup just above uses screen
				// coordinates and runs even during a dialog. A sub-object's title replaces the
				// object's only when non-empty.
				if( objHov != null )
				{
					if( subObjHov == null || subObjHov.m_title.GetText() == string.Empty )
						commandText = objHov.m_title.GetText();
					else
						commandText = subObjHov.m_title.GetText();
				}
			}
			
			// labels later in order to avoid hide object texts
			if( label == null && objHov == null && scene != null && m_menuDialog.IsOpen() == false )
			{
				label = scene.FindLabelAt(m_sceneX, m_sceneY, false);
				if( label != null )
					commandText = label.m_title.GetText();
			}

			// players
			if( label == null && objHov == null && scene != null && m_menuDialog.IsOpen() == false )
			{
				playerHov = FindPartyPlayerAt( m_screenX, m_screenY );
				if( playerHov != null && playerHov.m_obj != null )
					commandText = playerHov.m_obj.m_title.GetText();
			}

			// doors
			if( objHov == null && label == null && playerHov == null && scene != null && m_menuDialog.IsOpen() == false )
			{
				door = scene.FindDoorAt(m_sceneX, m_sceneY);
				if( door != null )
					commandText = door.m_title.GetText();
			}
		}

		m_menuDialog.Draw();
		
		Material toolImage;
		Rectangle toolRect;
		if( m_heldItem == null )
		{
			toolRect = m_cursorSprite.m_rect;
			
			// Without a held item the cursor is inactive when the UI is hidden and no dialog is
			// open, plain over nothing, the door sprite over doors, and the hover sprite over
			// anything else.
			if( isUIVisible == false && m_menuDialog.IsOpen() == false )
				toolImage = m_cursorInactiveSprite.m_material;
			else if( commandText == string.Empty )
				toolImage = m_cursorSprite.m_material;
			else
			{
				if( door == null )
					toolImage = m_cursorOverSprite.m_material;
				else
					toolImage = m_cursorDoorSprite.m_material;
			}
		}
		else
		{
			bool hasTarget = false;
			// While an item is held, doors are never targets and the door text color is not used.
			door = null;
			if( objHov != null && objHov != m_heldItem )
			{
				hasTarget = true;
				// The text reads UseVerb « item » UsePreposition « target », where target is the
				// hovered title found above; with no target it ends after the preposition.
				commandText =
					Localization.UseVerb.GetText() + " « " + m_heldItem.m_title.GetText() + " » " +
					Localization.UsePreposition.GetText() + " « " + commandText + " »";
			}
			else if( label != null )
			{
				hasTarget = true;
				commandText =
					Localization.UseVerb.GetText() + " « " + m_heldItem.m_title.GetText() + " » " +
					Localization.UsePreposition.GetText() + " « " + commandText + " »";
			}
			else if( playerHov != null )
			{
				hasTarget = true;
				commandText =
					Localization.UseVerb.GetText() + " « " + m_heldItem.m_title.GetText() + " » " +
					Localization.UsePreposition.GetText() + " « " + commandText + " »";
			}
			else
				commandText =
					Localization.UseVerb.GetText() + " « " + m_heldItem.m_title.GetText() + " » " +
					Localization.UsePreposition.GetText();
			
			if( hasTarget == true )
			{
				if( m_heldItem.m_hoverIcon == null )
				{
					toolImage = m_heldItem.m_icon.m_material;
					toolRect = m_heldItem.m_icon.m_rect;
					toolRect.x += toolRect.width / 2;
					toolRect.y += toolRect.height / 2;
					// The held icon pulses between 0.95 and 1.05 of its size around its own
					// centre, so a 100-pixel icon ranges from 95 to 105 pixels.
					float scale = 1f - Mathf.Sin( m_time * 5 ) * 0.05f;
					int width = ( int )( toolRect.width * scale );
					int height = ( int )( toolRect.height * scale );
					toolRect.x -= width / 2;
					toolRect.y -= height / 2;
					toolRect.width = width;
					toolRect.height = height;
				}
				else
				{
					toolImage = m_heldItem.m_hoverIcon.m_material;
					toolRect = m_heldItem.m_hoverIcon.m_rect;
				}
			}
			else
			{
				toolImage = m_heldItem.m_icon.m_material;
				toolRect = m_heldItem.m_icon.m_rect;
			}
		}
		// Every cursor rectangle is raised by half its height.
		toolRect.y -= toolRect.height / 2;
		
		// command
		
		if( m_isCommandTextHidden == false )
		{
			float commandAlpha;
			bool doDraw = false;
			Color commandColor = door == null ? m_textColor : m_doorTextColor;
			// A hidden UI cancels the fade, new text restarts it, and once text disappears the
			// last one keeps drawing until 0.4 s pass and the timer returns to -1.
			if( isUIVisible == false )
				m_commandFadeElapsed = -1;
			else if( commandText != string.Empty )
			{
				doDraw = true;
				m_commandFadeElapsed = 0;
				m_lastCommandText = commandText;
				m_lastCommandColor = commandColor;
			}
			else if( m_commandFadeElapsed != -1 )
			{
				doDraw = true;
				commandText = m_lastCommandText;
				commandColor = m_lastCommandColor;
				m_commandFadeElapsed += m_deltaTime;
				commandAlpha = G.Lerp( G.Clamp( m_commandFadeElapsed / 0.4f ), 1f, 0f );
				if( commandAlpha == 0 )
					m_commandFadeElapsed = -1;
			}
			if( doDraw )
			{
				// Drawn wrapped to the view width with the current alphabet's font.
				GetFont( ).DrawWrapped( commandText, commandColor, m_viewRect.width, 16, false );
			}
		}

		// fade, shake
		
		switch( m_fade )
		{
		// Fade steps: 1 darkens over m_fadeDarkenDuration, 2 switches scene or sends ENTER while fully black, 3
		// holds black for m_fadeBlackDuration, and 4 clears over m_fadeClearDuration and sends EXIT.
		case 1:
			{
				float duration = m_fadeDarkenDuration;
				m_fadeElapsed += m_deltaTime;
				// Elapsed is clamped to the duration so the equality test below ends the step; a
				// duration of 0 passes it in one frame.
				if( m_fadeElapsed >= duration )
					m_fadeElapsed = duration;
				G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, G.Ease(m_fadeElapsed / duration, 0.0f, 1.0f, true, true ) );
				G.Device.Draw( G.FadeMaterial, m_viewRect, 1.0f);
				if( m_fadeElapsed == duration)
				{
					m_fade ++;
					m_fadeElapsed = 0;
				}
				break; 
			}
		case 2:
			{
				// Step 2 lasts one frame. Restored coordinates also reset the grid cell, so an
				// m_x1K of 48000 gives column 48000 / 16000 = 3.
				if( m_fadeSwitchesScene )
				{
					ChangeScene( m_fadeName, m_fadeCallsEnterExitEvents, m_fadeCallsSwitchEvent );
					if( m_fadeRestoresPosition && player != null && player.m_sceneObj != null )
					{
						if( player.m_lastX1K != -1 )
						{
							player.m_sceneObj.m_x1K = player.m_lastX1K;
							player.m_sceneObj.m_column = player.m_sceneObj.m_x1K / 16000;
						}

						if( player.m_lastY1K != -1 )
						{
							player.m_sceneObj.m_y1K = player.m_lastY1K;
							player.m_sceneObj.m_row = player.m_sceneObj.m_y1K / 16000;
						}
					}
				}
				else if( scene != null )
				{
					scene.FireEvent( 19, m_fadeName, "ENTER", false, false, null );
				}
				G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, 1f );
				G.Device.Draw( G.FadeMaterial, m_viewRect, 1.0f);
				m_fade ++;
				m_fadeElapsed = 0;
				break; 
			}
		case 3:
			{
				// SwitchPlayer sets this duration to 0, so the black hold passes in one frame.
				float duration = m_fadeBlackDuration;
				m_fadeElapsed += m_deltaTime;
				if( m_fadeElapsed >= duration )
					m_fadeElapsed = duration;
				G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
				G.Device.Draw( G.FadeMaterial, m_viewRect, 1.0f);
				if( m_fadeElapsed == duration)
				{
					m_fade ++;
					m_fadeElapsed = 0;
				}
				break; 
			}
		case 4:
			{
				float duration = m_fadeClearDuration;
				m_fadeElapsed += m_deltaTime;
				// EXIT is sent only when the fade did not change scene.
				if( m_fadeElapsed >= duration)
				{
					m_fade = 0;
					if( scene != null && m_fadeSwitchesScene == false )
					{
						scene.FireEvent( 19, m_fadeName, "EXIT", false, false, null );
					}
				}
				else
				{
					G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, 1 - G.Ease(m_fadeElapsed / duration, 0.0f, 1.0f, true, true ) );
					G.Device.Draw( G.FadeMaterial, m_viewRect, 1.0f);
				}
				break; 
			}
		}
		
		if( m_shake != 0)
		{
			// The offset range shrinks with the frame time: start 400, end 0, halfway through and
			// a 0.02 s frame give 200 * 0.02 = 4 pixels either way.
			m_shakeElapsed += m_deltaTime;
			float progress = G.Clamp(m_shakeElapsed / m_shakeDuration);
			float amplitude = G.Lerp( progress, m_shakeStartAmplitude, m_shakeEndAmplitude) * m_deltaTime;
			
			Rectangle shaken = G.Game.m_viewRect;
			if( m_shake == 1 )
			{
				shaken.y += ( int )( G.Random( -amplitude, amplitude ) );
			}
			else
			{
				shaken.x += ( int )( G.Random( -amplitude, amplitude ) );
			}
			
			// The frame drawn so far is copied to a fresh target and drawn back at the shaken
			// position.
			RenderTexture before = G.GetFrameTexture();
			RenderTexture frame = G.SetRenderTarget(before);
			G.ClearFrame();
			G.OpaqueMaterial.mainTexture = frame;
			G.Device.Draw( G.OpaqueMaterial, shaken, 1.0f);
			G.OpaqueMaterial.mainTexture = null;
			G.ReleaseFrameTexture(frame);

			// When the shake ends, event 20 with m_shakeName goes to the current scene.
			if( progress == 1 )
			{
				m_shake = 0;
				scene.FireEvent( 20, m_shakeName, string.Empty, false, false, null );
			}
		}

		// music fade
		if( m_musicFadeMode != 0 )
		{
			// The volume moves linearly: from 0.8 to 0 over 2 s it is 0.6 after 0.5 s; mode 1 then
			// stops the music at the end, and a fade with no music playing is simply dropped.
			if( m_playingMusic == null )
			{
				m_musicFadeMode = 0;
			}
			else
			{
				m_musicFadeElapsed += m_deltaTime;
				if( m_musicFadeElapsed >= m_musicFadeDuration )
					m_musicFadeElapsed = m_musicFadeDuration;
				float progress = m_musicFadeElapsed / m_musicFadeDuration;
				float volume = m_musicFadeFrom + ( m_musicFadeTo - m_musicFadeFrom ) * progress;
				m_playingMusic.SetVolume( volume );
				if( m_musicFadeElapsed == m_musicFadeDuration )
				{
					if( m_musicFadeMode == 1 )
					{
						m_musicFadeMode = 0;
						m_playingMusic.Stop();
					}
					else
						m_musicFadeMode = 0;
				}
			}
		}

		// The cursor is drawn last so it stays above fades, shakes and text.
		if( m_isCursorEnabled && m_isCursorVisible )
		{
			if( toolImage != null )
				G.Device.Draw( toolImage, toolRect, 1.0f );
		}
	}

	public void OnApplicationPause( bool pause )
	{
	}
}
