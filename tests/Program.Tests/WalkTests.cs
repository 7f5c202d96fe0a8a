/*
 * Checks walking on the hero's cell grid: routes round blocked cells, bridges, walks that end by
 * touching an object, area events, patrol paths and chasing. Cells are 16 pixels, so the 320x192
 * scene makes 20 columns by 12 rows, and a cell named c_r covers x from c*16 and y from r*16. Walk
 * builds the game and WalkTo clicks a cell and runs frames until the hero's walk state returns to
 * 0. The hero's BEGIN and END events append B and E to the walk variable, so "BE" means exactly
 * one finished walk.
 */
using Xunit;
using static GameWriter;
using static Host;
using C = Instruction.COMMAND;
using W = GameWriter;

// The scene is 20 x 12 cells in a wide game, clear of the inventory's corner icon.
public class WalkTests
{
	static Game Game { get { return Host.Game; } }

	static SceneObj Hero { get { return Game.GetCurrentPlayer().m_sceneObj; } }

	// Phero plays Ohero, standing in cell 1_1 and walking 8 pixels a frame over the given grid.
	static GameWriter Walk( out W.Scene scene, params string[] rows )
	{
		W w = new W { ScreenW = 1280, ScreenH = 720 };
		Spr look = new Spr();
		w.AddObj( "Ohero" ).Pose( "STOP", AnimDir.RIGHT, look );
		w.AddObj( "Obox" ).Pose( "STOP", AnimDir.RIGHT, look );
		w.Players.Add( new W.Player { Name = "Phero" } );
		scene = w.AddScene( "Swalk", 320, 192 );
		Place hero = w.Put( scene, "Ohero", 24, 24 );
		// 320 pixels a second at 25 ms of game time per frame give the 8 pixels a frame.
		hero.SpeedX = hero.SpeedY = 320;
		hero.Sheets = new W.Sheet[8];
		// The hero walks over sheet 0, built from the rows, where a '#' marks a blocked cell.
		hero.Sheets[0] = W.Sheet.Grid( rows );
		w.Put( scene, "Obox", 200, 100 );
		scene.Events.Add( Event( 12, "Swalk", "", Cmd( "switch" ).P( "Phero" ), Cmd( "control" ).P( "Phero" ).O( "Ohero" ),
			Cmd( "show" ).O( "Ohero", "Obox" ) ) );
		scene.Events.Add( Event( 7, "Ohero", "BEGIN", Cmd( "cat", "walk", "B" ) ) );
		scene.Events.Add( Event( 7, "Ohero", "END", Cmd( "cat", "walk", "E" ) ) );
		return w;
	}

	/// <summary>
	/// Every cell is walkable; SceneTests uses it too.
	/// </summary>
	internal static string[] Open( )
	{
		string[] rows = new string[12];
		for( int r = 0; r < 12; r ++ )
			rows[r] = new string( '.', 20 );
		return rows;
	}

	static Cell CellAt( W.Scene scene, string name )
	{
		return scene.Objects[0].Sheets[0].Cells.Find( c => c.Name == name );
	}

	static Host Enter( GameWriter w )
	{
		Host host = Host.Enter( w, "Swalk" );
		host.Frames( 1 );
		return host;
	}

	// Clicks in a cell (at its centre unless told) and lets the walk run out; answers the lowest
	// row walked over.
	static int WalkTo( Host host, int col, int row, int x = 8 )
	{
		// The y offset of 8 puts the click in the middle of the row; x picks a point inside the
		// column.
		host.Click( col * 16 + x, row * 16 + 8 );
		int lowest = Hero.GetRow();
		// The cap of 300 frames ends a walk that never stops.
		for( int i = 0; i < 300 && Hero.m_walkState != 0; i ++ )
		{
			host.Frames( 1 );
			// The largest row index is the lowest point on screen, which shows whether the route
			// went round a wall.
			lowest = System.Math.Max( lowest, Hero.GetRow() );
		}
		return lowest;
	}

	[Fact]
	public void AClickOnTheFloorWalksRoundBlockedCellsToTheCellClicked( )
	{
		string[] rows = Open();
		for( int r = 0; r < 9; r ++ )
			rows[r] = "....#" + rows[r].Substring( 5 );
		W.Scene scene;
		Host host = Enter( Walk( out scene, rows ) );
		Assert.Equal( 9, WalkTo( host, 8, 1 ) );
		Assert.Equal( "BE", Var( "walk" ) );
		// The walk ends at the cell's centre: 8 * 16 + 8 = 136.
		Assert.Equal( 8 * 16 + 8, Hero.GetPixelX() );
		Assert.Equal( 24, Hero.GetPixelY() );
		// A click on a blocked cell walks to the nearest walkable one.
		WalkTo( host, 4, 0, 12 );
		Assert.Equal( new[] { 5, 0 }, new[] { Hero.GetColumn(), Hero.GetRow() } );
	}

	[Fact]
	public void ABridgeIsTheOnlyWayOverAWallAndAnIslandIsOutOfReach( )
	{
		string[] rows = Open();
		for( int r = 0; r < 12; r ++ )
			rows[r] = "....#" + rows[r].Substring( 5 );
		// A ring of walls round cell 10_6 makes an island that is walkable but cut off.
		rows[5] = "....#....###........";
		rows[6] = "....#....#.#........";
		rows[7] = "....#....###........";
		W.Scene scene;
		GameWriter w = Walk( out scene, rows );
		// Links cell 3_1 to cell index 1*20+5, which is 5_1 just past the full wall in column 4.
		CellAt( scene, "3_1" ).Bridges.Add( 1 * 20 + 5 );
		Host host = Enter( w );
		WalkTo( host, 8, 1 );
		Assert.Equal( new[] { 8, 1 }, new[] { Hero.GetColumn(), Hero.GetRow() } );
		Assert.Equal( "BE", Var( "walk" ) );
		// The island's cell is walkable but nothing leads there: no walk starts.
		WalkTo( host, 10, 6 );
		Assert.Equal( new[] { 8, 1 }, new[] { Hero.GetColumn(), Hero.GetRow() } );
		// The walk variable still reads "BE", so no BEGIN fired for the island.
		Assert.Equal( "BE", Var( "walk" ) );
		// Bridges lead both ways.
		WalkTo( host, 1, 1 );
		Assert.Equal( new[] { 1, 1 }, new[] { Hero.GetColumn(), Hero.GetRow() } );
	}

	[Fact]
	public void AClickOnAnObjectWalksToItsCellThenTouchesIt( )
	{
		W.Scene scene;
		GameWriter w = Walk( out scene, Open() );
		// Ties Obox to cell 10_6; the touch script then checks the hero stands in that cell.
		CellAt( scene, "10_6" ).Acts[0].A = "Obox";
		scene.Events.Add( Event( 1, "Obox", "", Cmd( "cat", "touched", "T" ), Flow( C.IF, 2, 3, "isCell", "10_6" ).O( "Ohero" ),
			Cmd( "cat", "touched", "@" ) ) );
		Host host = Enter( w );
		host.Click( 208, 108 );
		Assert.Null( Var( "touched" ) );
		// The touch waits: the hero is still walking after the click.
		Assert.Equal( 1, Hero.m_walkState );
		host.Frames( 60 );
		Assert.Equal( "T@", Var( "touched" ) );
		Assert.Equal( "BE", Var( "walk" ) );
	}

	[Fact]
	public void AreasAnswerTheirEventsAndOneThatRefusesStopsTheWalk( )
	{
		W.Scene scene;
		GameWriter w = Walk( out scene, Open() );
		foreach( string[] area in new[] { new[] { "pond", "4" }, new[] { "pond", "5" }, new[] { "lava", "10" } } )
			scene.Objects[0].Sheets[0].Cells.Add( new Cell { Name = area[0], Col = int.Parse( area[1] ), Row = 1, Extra = true } );
		scene.Events.Add( Event( 8, "Ohero", "pond", Cmd( "cat", "log", "in" ) ) );
		scene.Events.Add( Event( 9, "Ohero", "pond", Cmd( "cat", "log", "out" ) ) );
		// Lava's enter script returns 1, which refuses the entry and stops the walk.
		scene.Events.Add( Event( 8, "Ohero", "lava", Cmd( "cat", "log", "lava" ), Ret( "1" ) ) );
		Host host = Enter( w );
		WalkTo( host, 8, 1 );
		// The two pond cells count as one area: one in, one out.
		Assert.Equal( "inout", Var( "log" ) );
		Assert.Equal( 8, Hero.GetColumn() );
		WalkTo( host, 14, 1 );
		Assert.Equal( "inoutlava", Var( "log" ) );
		// The second walk began but never ended, so no E follows the last B.
		Assert.Equal( "BEB", Var( "walk" ) );
		Assert.Equal( 9, Hero.GetColumn() );
		Assert.Equal( 0, Hero.m_walkState );
	}

	[Fact]
	public void APatrolPathMovesItsObjectFromSpotToSpot( )
	{
		W.Scene scene;
		GameWriter w = Walk( out scene, Open() );
		Place box = scene.Objects[1];
		box.Paths = new System.Collections.Generic.List<W.Spot>[8];
		box.Paths[0] = new System.Collections.Generic.List<W.Spot> {
			new W.Spot { Name = "SPOT", X = 40, Y = 150, Speed = 400 },
			new W.Spot { Name = "gate", X = 140, Y = 150, Speed = 400, WaitMs = 100 },
			new W.Spot { Name = "SPOT", X = 140, Y = 50, Speed = 400 } };
		scene.Events[0].Script.Add( Cmd( "startPath" ).O( "Obox" ) );
		scene.Events.Add( Event( 10, "Obox", "gate", Cmd( "cat", "log", "gate" ) ) );
		Host host = Enter( w );
		SceneObj o = Game.GetCurrentScene().FindSceneObj( "Obox" );
		// 400 pixels a second make 10 a frame.
		Assert.Equal( 50, o.GetPixelX() );
		host.Frames( 9 );
		// Nine more frames of 10 pixels bring it from 50 to the gate at 140.
		Assert.Equal( new[] { 140, 150 }, new[] { o.GetPixelX(), o.GetPixelY() } );
		Assert.Equal( "gate", Var( "log" ) );
		// It waits 100 ms there, then goes on.
		host.Frames( 6 );
		Assert.Equal( 140, o.GetPixelX() );
		// The 100 ms wait uses four of the six frames; the last two climb toward y 50.
		Assert.InRange( o.GetPixelY(), 120, 140 );
		Assert.Equal( "gate", Var( "log" ) );
	}

	[Fact]
	public void AChaserWalksBesideItsPreyWhereverItGoes( )
	{
		W.Scene scene;
		GameWriter w = Walk( out scene, Open() );
		scene.Events[0].Script.Add( Cmd( "chase", "-1", "0" ).O( "Ohero", "Obox" ) );
		Host host = Enter( w );
		host.Frames( 40 );
		// The box at 200, 100 is in cell 12_6, and the offset -1, 0 puts the hero one cell to its
		// left.
		Assert.Equal( new[] { 11, 6 }, new[] { Hero.GetColumn(), Hero.GetRow() } );
		Game.GetCurrentScene().FindSceneObj( "Obox" ).m_x1K = 40000;
		host.Frames( 40 );
		// Moving the box to x 40 (column 2) makes the hero follow to 1_6.
		Assert.Equal( new[] { 1, 6 }, new[] { Hero.GetColumn(), Hero.GetRow() } );
		Assert.Equal( 0, Hero.m_walkState );
	}
}
