/*
 * Builds a one-scene game with GameWriter, enters it through Host and checks the running Game
 * against it: how many draws a frame makes, how scene effects are released, how WrapText splits
 * and places lines, and when a fade sends its ENTER and EXIT events. Room gives each test the same
 * party and room, and each test then adds only the events it needs. Enter always advances one
 * frame before a test looks at Game.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using W = GameWriter;

public class DrawingTests
{
	/// <summary>
	/// Reads Host.Game on every use, so it always reflects the game that the latest Enter started.
	/// </summary>
	static Game Game { get { return Host.Game; } }

	// Phero plays Ohero in Sroom, where Omate stands; enter runs after the party is made.
	static W.Scene Room( W w, params W.Ins[] enter )
	{
		// Both objects share this one Spr instance, so GameWriter.Graphic stores its PNG only
		// once.
		W.Spr look = new W.Spr( 16, 32 );
		foreach( string name in new[] { "Ohero", "Omate" } )
			w.AddObj( name ).Pose( "STOP", AnimDir.FRONT, look ).Title = name;
		w.Players.Add( new W.Player { Name = "Phero", Icon = new W.Spr() } );
		W.Scene room = w.AddScene( "Sroom" );
		w.Put( room, "Ohero", 100, 150 );
		w.Put( room, "Omate", 200, 150 );
		List<W.Ins> script = new List<W.Ins> { W.Cmd( "switch" ).P( "Phero" ), W.Cmd( "control" ).P( "Phero" ).O( "Ohero" ), W.Cmd( "show" ).O( "Ohero", "Omate" ) };
		script.AddRange( enter );
		// The extra enter instructions are appended after show, so they only run once both objects
		// are visible.
		room.Events.Add( W.Event( 12, "Sroom", "", script.ToArray() ) );
		return room;
	}

	static Host Enter( W w )
	{
		Host host = Host.Enter( w, "Sroom" );
		// Asserts that come right after Enter, such as m_fade being 1, depend on this frame having
		// run the enter script.
		host.Frames( 1 );
		return host;
	}

	[Fact]
	public void AFrameDrawsTheSceneTheInventoryBarAndASpeaker( )
	{
		W w = new W();
		// inventoryBar is not among the constructor's default Ui keys, so without this line
		// WriteData writes that sprite as absent.
		w.Ui["inventoryBar"] = new W.Spr( 64, 16 );
		W.Sentence line = new W.Sentence { Id = 1, SpeakerName = "Omate", Text = "Hello there, traveller from far away" };
		w.Dialogs.Add( new W.Dialog { Name = "Dchat", Sentences = { line } } );
		// The 400 ms delay fires the type-17 event named "talk", which starts dialog Dchat at
		// sentence 1; the test waits 0.4 s below to reach it.
		Room( w, W.Cmd( "delay", "talk", "400" ) ).Events.Add( W.Event( 17, "talk", "", W.Cmd( "talk", "1" ).D( "Dchat" ) ) );
		Host host = Enter( w );
		int scene = host.Draws();
		Assert.True( scene > 0 );

		// The last slot rectangle is used as the inventory button; a left click on its centre
		// opens the inventory.
		Rectangle bag = Game.m_slotRects[Game.m_slotRects.Length - 1];
		host.Click( bag.Centre().x, bag.Centre().y, 0 );
		Assert.True( Game.m_isInventoryOpen );
		Assert.True( host.Draws() > scene );

		host.Seconds( 0.4f );
		// Index 1 is Omate, because Room puts Ohero first and Omate second.
		SceneObj mate = Game.GetCurrentScene().m_objs[1];
		Assert.True( mate.IsSpeaking() );
		Assert.True( host.Draws() > scene );
	}

	// The scene and its background draw through one effect; the post shader goes off, then the back.
	[Fact]
	public void ALayerKeepsItsEffectWhileAnotherReleasesIt( )
	{
		W w = new W();
		w.Effects.Add( new W.Effect { Name = "Xnight", Shader = SHADER.COLOR_FILTER, Filter = "Night" } );
		// The delays run at 200 ms and 500 ms, so the 0.3 s step clears only the post effect, and
		// the later 0.4 s step also clears the background effect.
		W.Scene room = Room( w, W.Cmd( "delay", "post", "200" ), W.Cmd( "delay", "back", "500" ) );
		room.PostFx = room.BackFx = "Xnight";
		room.Events.Add( W.Event( 17, "post", "", W.Cmd( "setSceneShader_post" ).S( "Sroom" ).X( "" ) ) );
		room.Events.Add( W.Event( 17, "back", "", W.Cmd( "setSceneShader_back" ).S( "Sroom" ).X( "" ) ) );
		Host host = Enter( w );
		int both = host.Draws();
		host.Seconds( 0.3f );
		Assert.Null( Game.GetCurrentScene().m_postEffect );
		int back = host.Draws();
		host.Seconds( 0.4f );
		Assert.Null( Game.GetCurrentScene().m_backgroundEffect );
		int none = host.Draws();
		// Clearing the post effect removes three draws, and clearing the background effect removes
		// one more.
		Assert.Equal( ( 3, 1 ), ( both - back, back - none ) );
	}

	[Fact]
	public void WordWrapKeepsLinesInTheWidthAndPartsPagesWithAnEmptyLine( )
	{
		W w = new W();
		Room( w );
		Enter( w );
		FontType font = Game.m_latinFont;
		List<string> lines = new List<string>();
		List<int> words = new List<int>();
		List<Rectangle> sizes = new List<Rectangle>();
		List<Point> pages = new List<Point>();
		string first = "the quick brown fox jumps over the lazy dog and runs far away";
		// Width 96 forces wrapping; the "\n\n" gives the empty line that ends the first page.
		G.WrapText( lines, words, sizes, pages, first + "\n\nnext page Supercalifragilistic", font, 96 );

		int gap = lines.IndexOf( "" );
		Assert.True( gap > 1 );
		Assert.Equal( first, string.Join( " ", lines.GetRange( 0, gap ) ) );
		// The empty separator line carries a zero page size.
		Assert.Equal( ( 0, 0 ), ( pages[gap].x, pages[gap].y ) );
		// "Supercalifragilistic" is too wide for one line, so it is cut into two 10-letter pieces.
		Assert.Equal( new[] { "next page", "Supercalif", "ragilistic" }, lines.GetRange( gap + 1, 3 ).ToArray() );
		for( int i = 0; i < lines.Count; i ++ )
		{
			Point size = font.MeasureText( lines[i] );
			Assert.True( size.x <= 96 );
			Assert.Equal( ( size.x, size.y ), ( sizes[i].width, sizes[i].height ) );
			// words[i] must equal the number of space-separated words on line i.
			Assert.Equal( lines[i].Split( ' ', System.StringSplitOptions.RemoveEmptyEntries ).Length, words[i] );
		}
		// A line is centred in its page, pages stack their lines.
		Assert.Equal( ( pages[0].x - sizes[0].width ) / 2, sizes[0].x );
		Assert.Equal( sizes[0].height, sizes[1].y );
		// The second page holds three lines, so its height is three line heights.
		Assert.Equal( sizes[gap + 1].height * 3, pages[gap + 1].y );
	}

	[Fact]
	public void FadeGoesDarkSendsEnterAtItsMiddleAndExitAtItsEnd( )
	{
		W w = new W();
		W.Scene room = Room( w, W.Cmd( "fade", "f", "1000" ) );
		room.Events.Add( W.Event( 19, "f", "ENTER", W.Cmd( "set", "enter", "1" ) ) );
		room.Events.Add( W.Event( 19, "f", "EXIT", W.Cmd( "set", "exit", "1" ) ) );
		Host host = Enter( w );
		// The fade command has already started within the frame that Enter advances.
		Assert.Equal( 1, Game.m_fade );
		host.Seconds( 0.5f );
		Assert.InRange( G.FadeMaterial.color.a, 0.05f, 0.95f );
		// Halfway through, the fade is only partly dark and ENTER has not been sent yet.
		Assert.Null( Game.FindVariable( "enter" ) );
		host.Seconds( 0.9f );
		Assert.Equal( 1f, G.FadeMaterial.color.a );
		// Once the fade is fully dark, ENTER has set "enter" but EXIT has not yet set "exit".
		Assert.Equal( "1", Game.FindVariable( "enter" ).m_value );
		Assert.Null( Game.FindVariable( "exit" ) );
		host.Seconds( 1.5f );
		Assert.Equal( 0, Game.m_fade );
		Assert.Equal( "1", Game.FindVariable( "exit" ).m_value );
	}
}
