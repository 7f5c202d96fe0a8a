using System.IO;
using Xunit;
using static GameWriter;
using static Host;

/// <summary>
/// The main menu on a 320x200 game (entries stacked in rows of a 14th of the view,
/// centred): new game from a preset, the options kept in the settings file, save and continue.
/// </summary>
public class MenuTests
{
	// The save a new game starts from: this game as Game.Save writes it when in scene index scene.
	static byte[] Preset( GameWriter w, int scene )
	{
		Host host = Host.Boot( w );
		Host.Game.m_sceneIndex = scene;
		Host.Game.Save( 0 );
		return File.ReadAllBytes( Path.Combine( host.Folder, "game0.sav" ) );
	}

	// A click on entry i of the n entries of the page, left of the corner icon (150, 10, 160, 160).
	static void Pick( Host host, int i, int n )
	{
		int row = 200 / 14;
		host.Click( 60, ( 200 - row * n ) / 2 + row * i + row / 2 );
	}

	[Fact]
	public void BootOpensTheMenuAndNewGameStartsPresetZero()
	{
		GameWriter w = new GameWriter();
		w.AddScene( "Sfirst" );
		w.AddScene( "Sstart" ).Events.Add( Event( 16, "Sstart", "", Cmd( "set", "loaded", "yes" ) ) );
		w.Presets.Add( new Preset { Value = 1, Save = Preset( w, 1 ) } );
		Host host = Host.Boot( w );
		host.Frames( 2 );
		Assert.Equal( 1, Host.Game.m_menuGame.m_page );
		Pick( host, 0, 3 ); // New game, Options, Quit
		Assert.False( Host.Game.m_menuGame.IsOpen() );
		Assert.Equal( "Sstart", Host.Game.GetCurrentScene().m_uid );
		Assert.Equal( "yes", Var( "loaded" ) );
	}

	[Fact]
	public void OptionsChangedAreReadBackByTheNextBoot()
	{
		GameWriter w = new GameWriter();
		w.Languages.Add( "french" );
		w.Alphabets.Add( Localization.ALPHABET.LATIN );
		Host host = Host.Boot( w );
		host.Frames( 2 );
		Pick( host, 1, 3 );   // Options: text, audio, subtitles, sound, voice, song, font, icon,
		Pick( host, 0, 11 );  // quality, resolution, back
		Pick( host, 2, 11 );
		Assert.Equal( 1, Host.Game.m_textLanguage );
		Pick( host, 10, 11 );
		Assert.Equal( 1, Host.Game.m_menuGame.m_page );
		Host.Boot( w, host.Folder ).Frames( 1 );
		Assert.Equal( 1, Host.Game.m_textLanguage );
		Assert.Equal( 0, Host.Game.m_audioLanguage );
		Assert.Equal( SUBTITLE.MANUAL, Host.Game.m_subtitle );
	}

	[Fact]
	public void SaveThenContinueBringsBackVariablesSceneAndInventory()
	{
		GameWriter w = new GameWriter();
		w.AddObj( "Okey" );
		w.Players.Add( new GameWriter.Player { Name = "Phero" } );
		w.AddScene( "Sfirst" ).Events.Add( Event( 16, "Sfirst", "",
			Cmd( "set", "v", "7" ), Cmd( "take" ).P( "Phero" ).O( "Okey" ), Cmd( "jump" ).S( "Snext" ) ) );
		GameWriter.Scene next = w.AddScene( "Snext" );
		next.Events.Add( Event( 12, "Snext", "", Cmd( "delay", "menu" ) ) );
		next.Events.Add( Event( 17, "menu", "", Cmd( "showMenu" ) ) );
		w.Presets.Add( new Preset { Value = 1, Save = Preset( w, 0 ) } );
		Host host = Host.Boot( w );
		host.Frames( 2 );
		Pick( host, 0, 3 );
		Assert.Equal( 1, Host.Game.m_menuGame.m_page );
		Pick( host, 3, 5 );
		host.Key( "escape" ); // from the options back to the menu page, which still offers Save
		Pick( host, 2, 5 ); // Resume, New game, Save, Options, Quit
		Assert.False( Host.Game.m_menuGame.IsOpen() );
		host = Host.Boot( w, host.Folder );
		host.Frames( 2 );
		Assert.Null( Host.Game.GetCurrentScene() );
		Pick( host, 1, 4 ); // New game, Continue, Options, Quit
		Assert.Equal( "Snext", Host.Game.GetCurrentScene().m_uid );
		Assert.Equal( "7", Var( "v" ) );
		Assert.Contains( Host.Game.FindObj( "Okey" ), Host.Game.FindPlayer( "Phero" ).m_inventory );
	}

	[Fact]
	public void TheMenuOffersNoSaveWhileTheSaveMenuIsLocked()
	{
		Host host = SoundTests.Enter( SoundTests.Room( Event( 12, "Sroom", "", Cmd( "lockSaveMenu" ), Cmd( "showMenu" ) ) ) );
		host.Frames( 1 );
		Pick( host, 1, 4 ); // Resume, New game, Options, Quit: where Save would be with 5 entries
		Assert.Equal( 8, Host.Game.m_menuGame.m_page );
		Assert.False( G.SaveExists( 0 ) );
	}
}
