using System.IO;
using Xunit;
using static GameWriter;
using static Host;
using W = GameWriter;

// Sintro (where the new game starts) jumps to S1 once loaded; S1's door leads to S2.
public class SceneTests
{
	static Game Game { get { return Host.Game; } }

	static GameWriter World( )
	{
		W w = new W();
		Spr look = new Spr( 16, 32 );
		foreach( string name in new[] { "Ohero", "Obox" } )
			w.AddObj( name ).Pose( "STOP", AnimDir.RIGHT, look );
		w.Objects[1].Subs.Add( new[] { "lid" } );
		w.Objects[1].Anims[0].Dirs[AnimDir.RIGHT][0].Subs.Add( new[] { 0, 0, 16, 8 } );
		w.Players.Add( new W.Player { Name = "Phero" } );
		W.Scene intro = w.AddScene( "Sintro" );
		intro.Events.Add( Event( 16, "Sintro", "", Cmd( "jump" ).S( "S1" ) ) );
		intro.Events.Add( Event( 15, "Sintro", "", Cmd( "cat", "order", "x0" ) ) );
		W.Scene s1 = w.AddScene( "S1", 640, 192 );
		w.Put( s1, "Ohero", 40, 120 );
		w.Put( s1, "Obox", 100, 100 );
		s1.Doors.Add( new W.Door { Name = "out", X = 0, Y = 40, W = 30, H = 60 } );
		s1.Labels.Add( new W.Label { Name = "sign", X = 400, Y = 0, W = 40, H = 40 } );
		s1.Labels.Add( new W.Label { Name = "tag", X = 400, Y = 20, W = 40, H = 40, Tag = true } );
		s1.Events.Add( Event( 12, "S1", "", Cmd( "cat", "order", "e1" ), Cmd( "switch" ).P( "Phero" ),
			Cmd( "control" ).P( "Phero" ).O( "Ohero" ), Cmd( "show" ).O( "Ohero" ) ) );
		s1.Events.Add( Event( 15, "S1", "", Cmd( "cat", "order", "x1" ) ) );
		s1.Events.Add( Event( 6, "out", "", Cmd( "jump" ).S( "S2" ) ) );
		W.Scene s2 = w.AddScene( "S2" );
		w.Put( s2, "Ohero", 100, 100 );
		s2.Events.Add( Event( 12, "S2", "", Cmd( "cat", "order", "e2" ) ) );
		s2.Events.Add( Event( 16, "S2", "", Cmd( "set", "loaded", "S2" ) ) );
		W.Goal goal = MakeGoal( "quest", "a", "b", "c" );
		goal.States[1].Enter.Add( Cmd( "cat", "log", "B" ) );
		goal.States[2].Enter.Add( Cmd( "cat", "log", "C" ) );
		s2.Goals.Add( goal );
		s2.Events.Add( Event( 17, "tick", "", Cmd( "cat", "log", "T" ) ) );
		s2.Events.Add( Event( 18, "quest", "", Cmd( "cat", "log", "g" ) ) );
		return w;
	}

	// A new game as the menu starts one: from a preset save, written by the program itself in the
	// scene named (the editor exports these).
	static Host NewGame( GameWriter w, string scene )
	{
		Host first = Host.Boot( w );
		Game.Reset();
		Game.m_sceneIndex = System.Array.FindIndex( Game.m_scenes, s => s.m_uid == scene );
		Assert.True( Game.Save( 0 ) );
		w.Presets.Add( new Preset { Value = 1, Save = File.ReadAllBytes( Path.Combine( first.Folder, "game0.sav" ) ) } );
		Host host = Host.Boot( w );
		host.Frames( 1 );
		// The menu page: New game, Options, Quit as rows in the middle of the view.
		int row = Game.m_viewRect.height / 14;
		host.Click( Game.m_viewRect.width / 2, ( Game.m_viewRect.height - row * 3 ) / 2 + row / 2 );
		return host;
	}

	// Enters a scene as a jump does, the menu closed.
	static Host Enter( GameWriter w, string scene )
	{
		Host host = Host.Enter( w, scene );
		host.Frames( 1 );
		return host;
	}

	[Fact]
	public void NewGameEntersTheFirstSceneAndItsDoorLeadsToTheSecond( )
	{
		Host host = NewGame( World(), "Sintro" );
		Assert.False( Game.m_menuGame.IsOpen() );
		Assert.Equal( "S1", Game.GetCurrentScene().m_uid );
		Assert.Equal( "x0e1", Var( "order" ) );
		Assert.Equal( "Sintro", Game.m_scenes[Game.m_previousSceneIndex].m_uid );
		// The door is taken where it stands: the player has no cell to walk to it from.
		host.Click( 15, 70 );
		Assert.Equal( "S2", Game.GetCurrentScene().m_uid );
		Assert.Equal( "x0e1x1e2", Var( "order" ) );
		Assert.Same( Game.GetCurrentScene().FindSceneObj( "Ohero" ), Game.GetCurrentPlayer().m_sceneObj );
	}

	[Fact]
	public void DelaysAndDelayedGoalChangesHappenWhenDue( )
	{
		W w = World();
		w.Scenes[2].Events[0].Script.AddRange( new[] { Cmd( "delay", "tick", "200" ), Cmd( "startGoal", "quest" ),
			Cmd( "toState", "quest", "c", "300" ), Cmd( "toState", "quest", "b", "100" ) } );
		Host host = Enter( w, "S2" );
		// Frames count at most 25 ms of game time.
		Assert.Equal( "g", Var( "log" ) );
		host.Frames( 5 );
		Assert.Equal( "ggB", Var( "log" ) );
		host.Frames( 4 );
		Assert.Equal( "ggBT", Var( "log" ) );
		// The change to c was queued from state a: the goal has left a, so it is dropped.
		host.Frames( 10 );
		Assert.Equal( "ggBT", Var( "log" ) );
		Assert.Equal( 1, Game.GetCurrentScene().FindGoal( "quest" ).StateIndex );
		Assert.Empty( Game.GetCurrentScene().m_delays );
	}

	[Fact]
	public void TheScenesVoiceSaysALineThatEnds( )
	{
		W w = World();
		w.Dialogs.Add( new W.Dialog { Name = "Dvoice", Sentences = { new W.Sentence { Id = 1, Text = "Far away" } } } );
		w.Scenes[2].Events[0].Script.Add( Cmd( "talk" ).D( "Dvoice" ) );
		Host host = Enter( w, "S2" );
		Assert.True( Game.GetCurrentScene().m_speaker.IsSpeaking() );
		host.Seconds( 10 );
		Assert.False( Game.GetCurrentScene().m_speaker.IsSpeaking() );
		Assert.False( Game.m_menuDialog.IsOpen() );
	}

	[Fact]
	public void ASaveTakenInTheSecondSceneLoadsBackIntoIt( )
	{
		W w = World();
		w.Scenes[2].Events[0].Script.AddRange( new[] { Cmd( "startGoal", "quest", "b" ), Cmd( "hideBackground" ).S( "S2" ) } );
		Host host = Enter( w, "S1" );
		Game.ChangeScene( "S2" );
		host.Frames( 1 );
		Game.GetCurrentScene().FindSceneObj( "Ohero" ).m_x1K = 150000;
		Assert.True( Game.Save( 3 ) );
		Game.ChangeScene( "S1" );
		Game.Reset();
		Assert.Null( Game.GetCurrentScene() );
		Assert.True( Game.Restore( 3 ) );
		Scene scene = Game.GetCurrentScene();
		Assert.Equal( "S2", scene.m_uid );
		Assert.Equal( "S2", Var( "loaded" ) );
		Assert.Equal( 1, scene.FindGoal( "quest" ).StateIndex );
		Assert.False( scene.m_background.m_visible );
		Assert.True( Game.FindScene( "S1" ).m_background.m_visible );
		Assert.Equal( 150, scene.FindSceneObj( "Ohero" ).GetPixelX() );
		Assert.Same( scene.FindSceneObj( "Ohero" ), Game.GetCurrentPlayer().m_sceneObj );
	}

	[Fact]
	public void WorldViewAndScreenRoundTripWithinTheScene( )
	{
		Host host = Enter( World(), "S1" );
		Scene s = Game.GetCurrentScene();
		// Entering centres the camera on the player, kept within the scene.
		Assert.Equal( 0, s.m_scroll );
		Assert.Equal( 320, s.CentreScrollOn( 600, true ) );
		Assert.Equal( 320, s.m_scroll );
		foreach( float zoom in new[] { 1f, 2f } )
		{
			s.m_zoom = zoom;
			foreach( int x in new[] { 330, 400, 500, 630 } )
				Assert.Equal( x, s.ScreenToWorldX( s.WorldToScreenX( x ) ) );
			Assert.Equal( 150, s.ScreenToWorldY( s.WorldToScreenY( 150 ) ) );
		}
		Assert.Equal( 0, s.WorldToScreenX( 400 ) );
		// At zoom 2 a quarter of the view shows on each side of the centre: the scroll may reach
		// 400 and the world's right edge sits on the screen's.
		Assert.Equal( 400, s.CentreScrollOn( 639, true ) );
		Assert.Equal( 320, s.WorldToScreenX( 640 ) );
		Assert.Equal( -80, s.CentreScrollOn( 0, false ) );
		s.ScrollToEdge( 100, true );
		Assert.Equal( 0, s.WorldToScreenX( 100 ) );
		Assert.True( s.IsOffScreen( 330, 10 ) );
		Assert.False( s.IsOffScreen( 150, 10 ) );
		s.m_zoom = 1f;
		s.m_scroll = 320;
		Point p = new Point( -50, 300 );
		s.ViewToWorld( ref p );
		Assert.Equal( 270, p.x );
		Assert.Equal( 191, p.y );
		Assert.Equal( 10, s.WorldToViewX( 330, true ) );
		Assert.Equal( 330, s.WorldToViewX( 330, false ) );
		// The camera brings the player back into the middle third of the screen (from 106).
		Game.GetCurrentPlayer().m_sceneObj.m_x1K = 200000;
		host.Frames( 1 );
		Assert.Equal( 94, s.m_scroll );
	}

	[Fact]
	public void HitTestsFindTheTopObjectItsSubObjectLabelsAndDoors( )
	{
		Host host = Enter( World(), "S1" );
		Scene s = Game.GetCurrentScene();
		SceneObj hero = s.FindSceneObj( "Ohero" ), box = s.FindSceneObj( "Obox" );
		Assert.Null( s.FindSceneObjAt( 105, 105, false ) );
		Game.SetObjVisible( "S1", "Obox", true );
		host.Frames( 1 );
		Assert.Same( box, s.FindSceneObjAt( 105, 105, false ) );
		Assert.Equal( "lid", s.FindSubObjAt( box, 105, 105 ).m_name );
		Assert.Null( s.FindSubObjAt( box, 105, 120 ) );
		// Standing lower on the screen, the player is drawn over the box; the flag looks past it.
		hero.m_x1K = 104000;
		hero.m_y1K = 110000;
		host.Frames( 1 );
		Assert.Same( hero, s.FindSceneObjAt( 110, 115, false ) );
		Assert.Same( box, s.FindSceneObjAt( 110, 115, true ) );
		Assert.Null( s.FindSceneObjAt( 110, 145, true ) );
		s.m_scroll = 320;
		Assert.Equal( "sign", s.FindLabelAt( 90, 10, false ).m_name );
		Assert.Null( s.FindLabelAt( 90, 10, true ) );
		Assert.Equal( "tag", s.FindLabelAt( 90, 50, true ).m_name );
		Assert.Null( s.FindDoorAt( 15, 70 ) );
		s.m_scroll = 0;
		Assert.Equal( "out", s.FindDoorAt( 15, 70 ).m_name );
	}

	// What runs in a frame may leave or reset the scene: the rest of the frame must not go on
	// with what the scene has let go.
	[Fact]
	public void AFrameStopsWhereItsSceneIsLeftOrReset( )
	{
		GameWriter w = new GameWriter { ScreenW = 1280, ScreenH = 720 };
		Spr look = new Spr();
		GameWriter.Scene scene = w.AddScene( "Swalk", 320, 192 );
		foreach( string n in new[] { "Ohero", "Obox", "Odog" } )
		{
			w.AddObj( n ).Pose( "STOP", AnimDir.RIGHT, look );
			Place p = w.Put( scene, n, n == "Ohero" ? 24 : n == "Obox" ? 200 : 280, n == "Ohero" ? 24 : 100 );
			p.SpeedX = p.SpeedY = 320;
			p.Sheets = new GameWriter.Sheet[8];
			p.Sheets[0] = GameWriter.Sheet.Grid( WalkTests.Open() );
		}
		w.Players.Add( new GameWriter.Player { Name = "Phero" } );
		scene.Doors.Add( new Door { Name = "out", X = 250, Y = 0, W = 30, H = 30 } );
		scene.Objects[0].Sheets[0].Cells.Find( c => c.Name == "3_1" ).Acts[2].A = "out";
		scene.Events.Add( Event( 12, "Swalk", "", Cmd( "switch" ).P( "Phero" ), Cmd( "control" ).P( "Phero" ).O( "Ohero" ),
			Cmd( "show" ).O( "Ohero", "Obox", "Odog" ), Cmd( "chase", "-1", "0" ).O( "Odog", "Obox" ) ) );
		scene.Events.Add( Event( 6, "out", "", Cmd( "jump" ).S( "S2" ) ) );
		scene.Events.Add( Event( 2, "go", "", Cmd( "delay", "a", "100" ), Cmd( "delay", "b", "500" ) ) );
		scene.Events.Add( Event( 17, "a", "", Cmd( "load" ) ) );
		w.AddScene( "S2" );
		Host host = Enter( w, "Swalk" );
		// A delay whose script loads a save of this scene, another delay still queued.
		Assert.True( Game.Save( 0 ) );
		Game.GetCurrentScene().FireEvent( 2, "go", "", false, false, null );
		host.Frames( 10 );
		Assert.Equal( "Swalk", Game.GetCurrentScene().m_uid );
		// The player takes a door on arrival while an object after it in the scene chases another.
		host.Click( 260, 10, 1 );
		for( int i = 0; i < 100 && Game.GetCurrentScene().m_uid == "Swalk"; i ++ )
			host.Frames( 1 );
		Assert.Equal( "S2", Game.GetCurrentScene().m_uid );
	}
}
