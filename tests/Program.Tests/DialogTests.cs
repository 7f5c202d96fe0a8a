using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static GameWriter;
using C = Instruction.COMMAND;

public class DialogTests
{
	static MenuDialog Menu
	{
		get { return Host.Game.m_menuDialog; }
	}

	static SceneObj Bob( )
	{
		return Host.Game.GetCurrentScene().FindSceneObj( "oBob" );
	}

	static GameWriter.Sentence Line( int id, string speaker, string text, params GameWriter.Sentence[] children )
	{
		return new GameWriter.Sentence { Id = id, SpeakerName = speaker, Text = text }.Add( children );
	}

	static GameWriter.Sentence Choice( int id, bool shown, string text, params Ins[] script )
	{
		return new GameWriter.Sentence { Id = id, IsChoice = true, ShownAtStart = shown, Text = text, Script = new List<Ins>( script ) };
	}

	// Bob says hello; then "Ask" (which Bob answers, shows "Secret" and hides "Bye"), the hidden
	// "Secret" (which shows "Bye" again) and "Bye" (which ends the dialog) may be offered.
	static Host Talk( bool hold = false )
	{
		GameWriter w = ScriptTests.Room( Cmd( "talk" ).D( "dChat" ) );
		w.AddObj( "oBob" ).Pose( "STOP", 0, new Spr() );
		w.Put( w.Scenes[0], "oBob", 100, 150 );
		GameWriter.Sentence hello = Line( 1, "oBob", "Hello there",
			Choice( 2, true, "Ask", Cmd( "showChoice", "3" ).D( "dChat" ), Cmd( "hideChoice", "4" ).D( "dChat" ) ).Add( Line( 5, "oBob", "Fine" ) ),
			Choice( 3, false, "Secret", Cmd( "showChoice", "4" ).D( "dChat" ) ),
			Choice( 4, true, "Bye" ) );
		hello.Children[2].EndsDialog = true;
		hello.IsLocked = hold;
		hello.Voices = new[] { new List<string> { "hello.wav" } };
		GameWriter.Dialog chat = new GameWriter.Dialog { Name = "dChat", Sentences = { hello } };
		chat.OnEnd.AddRange( new[] { Flow( C.IF, 1, 2, "said", "2" ).D( "dChat" ), Cmd( "set", "saidAsk", "yes" ), Cmd( "set", "ended", "yes" ) } );
		w.Dialogs.Add( chat );
		string folder = Path.Combine( Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( folder );
		File.WriteAllBytes( Path.Combine( folder, "hello.wav" ), MakeWav( 100 ) );
		return ScriptTests.Play( w, folder );
	}

	// Steps until the choices are offered (or the dialog is over).
	static void UntilChoices( Host host )
	{
		for( int i = 0; i < 1000 && Menu.IsOpen() && Menu.m_offersChoices == false; i ++ )
			host.Frames( 1 );
	}

	// Clicks the offered choice at the given place, counting from the bottom one (0), and steps
	// until what it leads to is said unless told not to.
	static void Pick( Host host, int fromBottom, bool wait = true )
	{
		FontType font = G.GetFont();
		int h = font.MeasureText( "A" ).y;
		host.Click( font.m_spaceWidth + 2, Host.Game.m_viewRect.height - font.m_spaceWidth - h * fromBottom - h / 2, 1 );
		if( wait )
			UntilChoices( host );
	}

	[Fact]
	public void TalkSaysLinesOffersChoicesAndEnds()
	{
		Host host = Talk();
		Assert.True( Menu.IsOpen() );
		Assert.Same( Bob(), Menu.m_speaker );
		Assert.True( Bob().IsSpeaking() );
		Assert.Contains( "Hello there", Bob().m_speechLines );
		Assert.Equal( "hello.wav", Host.Game.m_playingVoice.m_name );
		int talking = host.Draws();

		// A frame counts 25 ms of game time at most.
		int frames = (int)( Localization.GetSubtitleDuration( 2 ) / 0.025f );
		host.Frames( frames - 6 );
		Assert.True( Bob().IsSpeaking() );
		Assert.False( Menu.m_offersChoices );
		host.Frames( 10 );
		Assert.False( Bob().IsSpeaking() );
		Assert.True( Menu.m_offersChoices );
		Assert.Equal( 1, Menu.m_sentence.m_id );

		// "Secret" is hidden: the choice above the bottom one is "Ask".
		Pick( host, 1, false );
		// The scene's voice says it, as there is no player.
		Assert.Same( Host.Game.GetCurrentScene().m_speaker, Menu.m_speaker );
		Assert.Contains( "Ask", Menu.m_speaker.m_speechLines );
		UntilChoices( host );
		Sentence ask = Host.Game.FindDialog( "dChat" ).FindSentence( 2 );
		Assert.True( ask.m_wasSaid );
		Assert.False( ask.m_isShown );
		// Ask showed "Secret" and hid "Bye": "Secret" alone is offered now.
		Assert.Equal( 1, Menu.m_sentence.CountShownChoices() );
		Pick( host, 0 );
		Assert.True( Host.Game.FindDialog( "dChat" ).FindSentence( 3 ).m_wasSaid );
		Assert.Null( Host.Var( "ended" ) );
		Pick( host, 0 );
		Assert.False( Menu.IsOpen() );
		Assert.Equal( "yes", Host.Var( "ended" ) );
		Assert.Equal( "yes", Host.Var( "saidAsk" ) );
		// The line was drawn once a frame: one text draw more than a frame with nothing said.
		int before = Graphics.drawCalls;
		G.GetFont().Draw( "x", 0, 0, Color.white );
		Assert.Equal( Graphics.drawCalls - before, talking - host.Draws() );
		// A save keeps what was said and shown.
		Assert.True( Host.Game.Save( 0 ) && Host.Game.Restore( 0 ) );
		Dialog chat = Host.Game.FindDialog( "dChat" );
		Assert.Equal( new[] { true, false, true }, new[] { chat.FindSentence( 2 ).m_wasSaid, chat.FindSentence( 2 ).m_isShown, chat.FindSentence( 4 ).m_wasSaid } );
	}

	[Fact]
	public void RightClickLeavesTheChoicesUnlessTheyHoldTheDialog()
	{
		foreach( bool hold in new[] { true, false } )
		{
			Host host = Talk( hold );
			UntilChoices( host );
			host.Click( 10, 10, 5, 1 );
			Assert.Equal( hold, Menu.IsOpen() );
			Assert.Equal( hold ? null : "yes", Host.Var( "ended" ) );
		}
	}
}
