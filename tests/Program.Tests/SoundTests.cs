using System.Collections.Generic;
using System.IO;
using Xunit;
using static GameWriter;

/// <summary>
/// Effects, songs with fades, a saved song, voices. Scripts run from the scene's enter
/// event and its delays; the game's time moves 25 ms a frame (Game.Update caps the step).
/// </summary>
public class SoundTests
{
	static Game Game { get { return Host.Game; } }

	// Boots w with files in the game's folder (a name then its bytes), leaves the menu and enters
	// its first scene as a jump does, so the scene's enter event runs.
	internal static Host Enter( GameWriter w, params object[] files )
	{
		string folder = Path.Combine( Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( folder );
		for( int i = 0; i < files.Length; i += 2 )
			File.WriteAllBytes( Path.Combine( folder, (string)files[i] ), (byte[])files[i + 1] );
		return Host.Enter( w, w.Scenes[0].Name, folder );
	}

	internal static GameWriter Room( params Ev[] events )
	{
		GameWriter w = new GameWriter();
		w.AddScene( "Sroom" ).Events.AddRange( events );
		return w;
	}

	static string[] Playing( )
	{
		return Game.m_playingSounds.ConvertAll( s => s.m_name ).ToArray();
	}

	[Fact]
	public void EffectsPlayAndStopOneOrAll()
	{
		GameWriter w = Room(
			Event( 12, "Sroom", "", Cmd( "playSound", "beep", "buzz", "blip" ), Cmd( "delay", "one", "500" ) ),
			Event( 17, "one", "", Cmd( "stopSound", "beep" ), Cmd( "delay", "all", "500" ) ),
			Event( 17, "all", "", Cmd( "stopSound", "" ) ) );
		w.Sounds.Add( new GameWriter.Sound { Name = "beep", Data = MakeWav( 80000 ) } );
		w.Sounds.Add( new GameWriter.Sound { Name = "buzz", Data = MakeWav( 80000 ) } );
		w.Sounds.Add( new GameWriter.Sound { Name = "blip", Data = MakeWav( 800 ) } );
		Host host = Enter( w );
		Assert.Equal( new[] { "beep", "buzz", "blip" }, Playing() );
		host.Frames( 10 ); // blip's 0.1 s are over
		Assert.Equal( new[] { "beep", "buzz" }, Playing() );
		host.Frames( 20 );
		Assert.Equal( new[] { "buzz" }, Playing() );
		host.Frames( 30 );
		Assert.Empty( Playing() );
	}

	[Fact]
	public void SongPlaysFadesToAVolumeAndFadesOut()
	{
		GameWriter w = Room(
			Event( 12, "Sroom", "", Cmd( "playSong", "song.wav" ), Cmd( "delay", "down", "500" ) ),
			Event( 17, "down", "", Cmd( "setSongVolume", "50", "1000" ), Cmd( "delay", "out", "2000" ) ),
			Event( 17, "out", "", Cmd( "stopSong", "1000" ) ) );
		Host host = Enter( w, "song.wav", MakeWav( 800 ) );
		Assert.Same( Game.m_music, Game.m_playingMusic );
		Assert.Equal( "song.wav", Game.m_playingMusic.m_name );
		host.Frames( 40 ); // half way down
		Assert.InRange( Game.m_playingMusic.GetVolume(), 0.6f, 0.9f );
		host.Frames( 40 );
		Assert.Equal( 0.5f, Game.m_playingMusic.GetVolume(), 3 );
		host.Frames( 40 ); // half way out, and the song loops on
		Assert.InRange( Game.m_playingMusic.GetVolume(), 0.1f, 0.4f );
		host.Frames( 40 );
		Assert.Null( Game.m_playingMusic );
	}

	[Fact]
	public void ASavedGameBringsItsSongBack()
	{
		GameWriter w = Room( Event( 12, "Sroom", "", Cmd( "playSong", "song.wav", "80" ), Cmd( "save" ), Cmd( "stopSong" ) ) );
		Host host = Enter( w, "song.wav", MakeWav( 800 ) );
		Assert.Null( Game.m_playingMusic );
		Assert.True( Game.Restore( 0 ) );
		host.Frames( 5 );
		Assert.Equal( "song.wav", Game.m_playingMusic.m_name );
		Assert.Equal( 0.8f, Game.m_playingMusic.GetVolume(), 3 );
	}

	[Fact]
	public void ASaidLinePlaysItsVoice()
	{
		GameWriter w = Room( Event( 12, "Sroom", "", Cmd( "talk", "1" ).D( "Dtalk" ) ) );
		GameWriter.Sentence line = new GameWriter.Sentence { Id = 1, Text = "Hello", Voices = new[] { new List<string> { "hello.wav" } } };
		w.Dialogs.Add( new GameWriter.Dialog { Name = "Dtalk", Sentences = { line } } );
		Host host = Enter( w, "hello.wav", MakeWav( 8000 ) );
		Assert.Same( Game.m_voice, Game.m_playingVoice );
		Assert.Equal( "hello.wav", Game.m_voice.m_name );
		host.Frames( 40 ); // its second is over
		Assert.Null( Game.m_playingVoice );
	}
}
