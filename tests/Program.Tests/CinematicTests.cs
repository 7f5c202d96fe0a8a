using UnityEngine;
using Xunit;
using static GameWriter;

/// <summary>
/// A jump to a cinematic's uid plays it (video length from the file, on the real clock,
/// 1/30 s a frame); a delay queued with it tells when the game goes on.
/// </summary>
public class CinematicTests
{
	static Game Game { get { return Host.Game; } }

	// A video file of the given length: its movie header box ("mvhd", version 0), 1000 units a second.
	static byte[] Video( int ms )
	{
		byte[] b = new byte[28];
		System.Text.Encoding.ASCII.GetBytes( "mvhd" ).CopyTo( b, 4 );
		b[22] = 1000 >> 8; b[23] = 1000 & 0xFF;
		b[26] = (byte)( ms >> 8 ); b[27] = (byte)ms;
		return b;
	}

	static Host Play( bool skippable )
	{
		GameWriter w = SoundTests.Room(
			Event( 12, "Sroom", "", Cmd( "jump" ).S( "Cintro" ), Cmd( "delay", "after" ) ),
			Event( 17, "after", "", Cmd( "set", "after", "yes" ) ) );
		w.Cinematics.Add( new GameWriter.Cinematic { Name = "Cintro", VideoFiles = "intro.mp4", Skippable = skippable }
			.Sub( 0, 1000, 2000, "One" ).Sub( 0, 2500, 3500, "Two\nlines" ) );
		return SoundTests.Enter( w, "intro.mp4", Video( 4000 ) );
	}

	static bool GoneOn( )
	{
		return Game.FindVariable( "after" ) != null;
	}

	[Fact]
	public void ACinematicShowsEachSubtitleAtItsTimeThenTheGameGoesOn()
	{
		Host host = Play( false );
		Assert.Same( Game.FindCinematic( "Cintro" ), Game.m_cinematicPlayer.m_cinematic );
		host.Frames( 14 );
		int plain = host.Draws(); // 0.5 s: the subtitle due adds a draw a line
		host.Frames( 29 );
		Assert.Equal( plain + 1, host.Draws() ); // 1.5 s
		host.Frames( 44 );
		Assert.Equal( plain + 2, host.Draws() ); // 3 s
		host.Frames( 20 );
		Assert.Equal( plain, host.Draws() ); // 3.7 s
		host.Click( 160, 100, 0 );
		Assert.True( Game.m_cinematicPlayer.IsPlaying() );
		Assert.False( GoneOn() );
		host.Frames( 10 ); // past 4 s
		Assert.False( Game.m_cinematicPlayer.IsPlaying() );
		Assert.True( GoneOn() );
	}

	[Fact]
	public void AClickSkipsACinematicThatAllowsIt()
	{
		Host host = Play( true );
		host.Frames( 5 );
		host.Click( 160, 100, 2 );
		Assert.False( Game.m_cinematicPlayer.IsPlaying() );
		Assert.True( GoneOn() );
	}
}
