/*
 * Checks the inventory end to end: a game is built with GameWriter, booted through Host, entered
 * as a jump enters a scene, then driven by clicks on the slot rectangles the game lays out. The
 * assertions read the game's state directly: player inventories, the held item, slot contents,
 * scroll, takers, fade and script variables. Writer puts the party and the items in the inventory
 * from Sroom's enter event, so every test must call Enter before reading Game. Each test boots its
 * own game in a fresh folder, so no state carries over between tests.
 */
using Xunit;
using static GameWriter;
using static Host;
using W = GameWriter;

/// <summary>
/// The inventory: take, takeWithFx, dump, has, the inventory bar, using items and switching player. The
/// game is entered as a jump enters a scene (Game.ChangeScene); the scene's enter script makes the party.
/// </summary>
public class InventoryTests
{
	static Game Game { get { return Host.Game; } }

	// A 1280x720 game with 160-pixel icons (the default size): Phero plays Ohero in Sroom, where
	// Omate and Otree stand too; Ofar stands in Sfar; items O1..O5 have icons.
	static GameWriter Writer( out W.Scene room, params Ins[] enter )
	{
		GameWriter w = new GameWriter { ScreenW = 1280, ScreenH = 720 };
		w.Ui["inventoryBar"] = new Spr( 64, 16 );
		Spr look = new Spr( 32, 64 );
		foreach( string name in new[] { "Ohero", "Omate", "Otree", "Ofar" } )
			w.AddObj( name ).Pose( "STOP", 1, look ).Title = name;
		for( int i = 1; i <= 5; i ++ )
			w.AddObj( "O" + i ).Icon = new Spr();
		foreach( string name in new[] { "Phero", "Pmate", "Pfar" } )
			w.Players.Add( new W.Player { Name = name, Icon = new Spr() } );
		room = w.AddScene( "Sroom", 1280, 720 );
		w.Put( room, "Ohero", 200, 300 );
		w.Put( room, "Omate", 400, 300 );
		w.Put( room, "Otree", 800, 300 );
		w.Put( room, "O1", 1000, 300 );
		w.Put( room, "O2", 1100, 300 );
		w.Put( w.AddScene( "Sfar", 1280, 720 ), "Ofar", 600, 300 );
		// Only Ohero and Otree are shown here; O1 and O2 stand in the room hidden until a script
		// shows them.
		Ins[] start = { Cmd( "switch" ).P( "Phero" ), Cmd( "control" ).P( "Phero" ).O( "Ohero" ), Cmd( "show" ).O( "Ohero", "Otree" ) };
		// The caller's instructions follow the start script, so the hero already plays Phero when
		// they take or switch anything.
		room.Events.Add( Event( 12, "Sroom", "", Concat( start, enter ) ) );
		return w;
	}

	static Ins[] Concat( Ins[] a, Ins[] b )
	{
		Ins[] all = new Ins[a.Length + b.Length];
		a.CopyTo( all, 0 );
		b.CopyTo( all, a.Length );
		return all;
	}

	/// <summary>
	/// Unlike Host.Enter, this runs two frames before leaving the menu and two after the scene
	/// change, and the tests read the party and inventory as soon as it returns.
	/// </summary>
	static Host Enter( GameWriter w )
	{
		Host host = Host.Boot( w );
		host.Frames( 2 );
		Game.m_menuGame.Close();
		Game.ChangeScene( "Sroom" );
		host.Frames( 2 );
		return host;
	}

	static void Click( Host host, Rectangle r )
	{
		// Host.Click turns game pixels into mouse pixels by flipping y against Screen.height.
		host.Click( r.Centre().x, r.Centre().y );
	}

	/// <summary>
	/// Slot layout seen in these tests: 0 scrolls left, 1 to m_itemSlotCount hold items, the next
	/// one scrolls right, then come party slots, then the game menu, then the bag last.
	/// </summary>
	static Rectangle Bag { get { return Game.m_slotRects[Game.m_slotRects.Length - 1]; } }

	static Obj O( string name ) { return Game.FindObj( name ); }

	[Fact]
	public void TakenItemsShowInTheBarAndOneUsedOnAnObjectCombines()
	{
		W.Scene room;
		GameWriter w = Writer( out room, Cmd( "take" ).P( "Phero" ).O( "O1", "O2" ) );
		// The combine asks has, dumps O1 to the built-in player, and asks has again.
		room.Events.Add( Event( 5, "O1", "Otree",
			Flow( Instruction.COMMAND.IF, 1, 2, "has" ).P( "Phero" ).O( "O1" ),
			Cmd( "set", "had", "yes" ),
			Cmd( "dump" ).O( "O1" ),
			Flow( Instruction.COMMAND.IF, 4, 5, "has" ).P( "Phero" ).O( "O1" ),
			Cmd( "set", "kept", "yes" ) ) );
		Host host = Enter( w );
		Player hero = Game.GetCurrentPlayer();
		Assert.Equal( "Phero", hero.m_uid );
		Assert.Equal( new[] { O( "O1" ), O( "O2" ) }, hero.m_inventory );

		Click( host, Bag );
		Assert.True( Game.m_isInventoryOpen );
		// Items start at slot 1, because slot 0 is the left scroll arrow.
		Assert.Equal( O( "O1" ), hero.FindItemAt( Game.m_slotRects[1].Centre().x, Game.m_slotRects[1].Centre().y ) );
		Assert.Equal( O( "O2" ), hero.FindItemAt( Game.m_slotRects[2].Centre().x, Game.m_slotRects[2].Centre().y ) );
		Assert.NotNull( O( "O2" ).m_icon.m_material );

		Click( host, Game.m_slotRects[1] );
		Assert.Equal( O( "O1" ), Game.m_heldItem );
		// The held item's icon is the cursor: it follows the pointer.
		Assert.Equal( Game.m_slotRects[1].Centre(), O( "O1" ).m_icon.m_rect.Centre() );

		// Using the held O1 on Otree's scene rectangle runs the event 5 written for O1 on Otree.
		Click( host, Game.GetCurrentScene().FindSceneObj( O( "Otree" ) ).m_rect );
		Assert.Equal( "yes", Var( "had" ) );
		// The second has test fails because the dump has already moved O1 out of Phero's
		// inventory.
		Assert.Null( Var( "kept" ) );
		Assert.Null( Game.m_heldItem );
		Assert.Equal( new[] { O( "O2" ) }, hero.m_inventory );
		Assert.Contains( O( "O1" ), Game.m_players[0].m_inventory );
		Assert.Null( O( "O1" ).m_icon.m_texture );
	}

	[Fact]
	public void TakeHidesAnItemAndShowBringsBackOnlyADumpedOne()
	{
		W.Scene room;
		Enter( Writer( out room, Cmd( "show" ).O( "O1", "O2" ), Cmd( "take" ).P( "Phero" ).O( "O1", "O2" ),
			Cmd( "dump" ).O( "O1" ), Cmd( "show" ).O( "O1", "O2" ) ) );
		Scene scene = Game.GetCurrentScene();
		// Show makes the dumped O1 visible again and takes it back out of the built-in player's
		// inventory.
		Assert.Equal( 1, scene.FindSceneObj( O( "O1" ) ).m_visibility );
		Assert.Empty( Game.m_players[0].m_inventory );
		// O2 is still held by Phero, so the second show leaves it hidden.
		Assert.Equal( 0, scene.FindSceneObj( O( "O2" ) ).m_visibility );
		Assert.Equal( new[] { O( "O2" ) }, Game.GetCurrentPlayer().m_inventory );
	}

	[Fact]
	public void ItemsPastTheVisibleSlotsScroll()
	{
		W.Scene room;
		Host host = Enter( Writer( out room, Cmd( "take" ).P( "Phero" ).O( "O1", "O2", "O3", "O4", "O5" ) ) );
		Player hero = Game.GetCurrentPlayer();
		// With no other party member there are four item slots, so five items need scrolling.
		Assert.Equal( 4, Game.m_itemSlotCount );
		// A right click (button 1) on the floor also opens the bar.
		host.Click( 640, 300, 5, 1 );
		Assert.True( Game.m_isInventoryOpen );
		Rectangle right = Game.m_slotRects[Game.m_itemSlotCount + 1];
		Click( host, right );
		Assert.Equal( 1, hero.m_inventoryScroll );
		Assert.Equal( O( "O2" ), hero.FindItemAt( Game.m_slotRects[1].Centre().x, Game.m_slotRects[1].Centre().y ) );
		Click( host, right );
		// Scrolling stops at 1, because five items minus four slots leaves one step.
		Assert.Equal( 1, hero.m_inventoryScroll );
		Click( host, Game.m_slotRects[0] );
		Assert.Equal( 0, hero.m_inventoryScroll );
		// The slot before the bag opens the game menu.
		Click( host, Game.m_slotRects[Game.m_slotRects.Length - 2] );
		Assert.True( Game.m_menuGame.IsOpen() );
		Assert.False( Game.m_isInventoryOpen );
	}

	[Fact]
	public void AnItemUsedOnAnItemMatchesEitherOrderAndOnAPartyMemberUsesItsObject()
	{
		W.Scene room;
		GameWriter w = Writer( out room, Cmd( "setPlayerList" ).P( "Phero", "Pmate" ), Cmd( "control" ).P( "Pmate" ).O( "Omate" ),
			Cmd( "take" ).P( "Phero" ).O( "O1", "O2" ) );
		// The event is written for O2 on O1, but the test uses O1 on O2; it still fires because
		// either order matches.
		room.Events.Add( Event( 5, "O2", "O1", Cmd( "set", "items", "yes" ) ) );
		room.Events.Add( Event( 5, "O1", "Omate", Cmd( "set", "mate", "yes" ) ) );
		Host host = Enter( w );
		Click( host, Bag );
		Click( host, Game.m_slotRects[1] );
		Click( host, Game.m_slotRects[2] );
		Assert.Equal( "yes", Var( "items" ) );
		Assert.False( Game.m_isInventoryOpen );
		Assert.Null( Game.m_heldItem );

		Click( host, Bag );
		Click( host, Game.m_slotRects[1] );
		// The first party slot, at m_itemSlotCount + 2, is Pmate, who controls Omate, so the event
		// for O1 on Omate fires instead of a switch.
		Click( host, Game.m_slotRects[Game.m_itemSlotCount + 2] );
		Assert.Equal( "yes", Var( "mate" ) );
		Assert.Equal( "Phero", Game.GetCurrentPlayer().m_uid );
	}

	[Fact]
	public void ItemsTakenWithFxFlyToTheBagInTurn()
	{
		W.Scene room;
		Host host = Enter( Writer( out room, Cmd( "takeWithFx" ).P( "Phero" ).O( "O1", "O2" ) ) );
		Assert.Equal( 2, Game.m_takers.Count );
		Assert.Equal( new[] { O( "O1" ), O( "O2" ) }, Game.GetCurrentPlayer().m_inventory );
		// Waits up to 60 frames for the first taker's flight to start.
		for( int i = 0; i < 60 && Game.m_takers[0].m_startTime <= 0f; i ++ )
			host.Frames( 1 );
		Assert.True( Game.m_takers[0].m_startTime > 0f );
		// The second flight has not started yet, so the items fly one after the other.
		Assert.Equal( 0f, Game.m_takers[1].m_startTime );
		host.Seconds( 5 );
		Assert.Empty( Game.m_takers );
	}

	[Fact]
	public void ClickOnAPartySlotSwitchesPlayerAndFadesToItsScene()
	{
		W.Scene room;
		GameWriter w = Writer( out room,
			Cmd( "setPlayerList" ).P( "Phero", "Pmate", "Pfar" ),
			Cmd( "control" ).P( "Pmate" ).O( "Omate" ),
			Cmd( "control" ).P( "Pfar" ).O( "Ofar" ),
			Cmd( "setPlayerScene" ).P( "Pfar" ).S( "Sfar" ) );
		room.Events.Add( Event( 21, "Pmate", "", Cmd( "set", "switched", "Pmate" ) ) );
		w.Scenes[1].Events.Add( Event( 13, "Sfar", "", Cmd( "set", "arrived", "Sfar" ) ) );
		Host host = Enter( w );
		// The two other party members each take an item slot, so the four item slots drop to two.
		Assert.Equal( 2, Game.m_itemSlotCount );

		Click( host, Bag );
		Click( host, Game.m_slotRects[Game.m_itemSlotCount + 2] );
		Assert.Equal( "Pmate", Game.GetCurrentPlayer().m_uid );
		Assert.Equal( O( "Omate" ), Game.GetCurrentPlayer().m_sceneObj.m_obj );
		Assert.Equal( "Pmate", Var( "switched" ) );
		// Pmate stands in the current scene, so switching to him needs no fade.
		Assert.Equal( 0, Game.m_fade );

		// Pmate's party now shows Phero then Pfar.
		Click( host, Bag );
		// Pfar is the second party slot; his scene is Sfar, so the switch fades and changes scene.
		Click( host, Game.m_slotRects[Game.m_itemSlotCount + 3] );
		Assert.Equal( "Pfar", Game.GetCurrentPlayer().m_uid );
		Assert.NotEqual( 0, Game.m_fade );
		host.Seconds( 1 );
		Assert.Equal( "Sfar", Game.GetCurrentScene().m_uid );
		Assert.Equal( O( "Ofar" ), Game.GetCurrentPlayer().m_sceneObj.m_obj );
		Assert.Equal( "Sfar", Var( "arrived" ) );
	}
}
