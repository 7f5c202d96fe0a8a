/*
 * Tests that build small games in memory with GameWriter, boot them through Host and check what
 * scene scripts do: variable and flow commands, goal state scripts, box resolution, saving, plugin
 * calls and events, animation commands and talking profiles. The builders Room, DoorRoom and Boxes
 * stack, each adding to the game the one before returns. Results are read after the enter event
 * through Var and the static Host.Game, so Box and Door only work once Play has booted the game.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static GameWriter;
using static Host;
using C = Instruction.COMMAND;

public class ScriptTests
{
	// Boots the game, leaves its menu and enters the scene as a jump does, so its enter event runs.
	public static Host Play( GameWriter w, string folder = null )
	{
		return Host.Enter( w, "sRoom", folder );
	}

	// A game of one scene "sRoom" whose enter event runs the script.
	public static GameWriter Room( params Ins[] enter )
	{
		GameWriter w = new GameWriter();
		w.AddScene( "sRoom" ).Events.Add( Event( 12, "sRoom", "", enter ) );
		return w;
	}

	static Box Box( int id )
	{
		return Host.Game.m_scenario.FindBox( id );
	}

	static Goal Door( )
	{
		return Host.Game.GetCurrentScene().FindGoal( "door" );
	}

	[Fact]
	public void EnterScriptRunsItsFlowAndVariableCommands()
	{
		Play( Room(
			/* 0*/ Cmd( "set", "n", "0" ),
			/* 1*/ Cmd( "add", "n", "1" ),
			/* 2*/ Flow( C.IFNOT, 3, 4, "var", "n", "3" ),
			/* 3*/ Flow( C.GOTO, 1, 0 ),
			/* 4*/ Flow( C.IF, 5, 7, "var", "n", "9" ),
			/* 5*/ Cmd( "set", "r", "wrong" ),
			/* 6*/ Flow( C.ELSE, 0, 8 ),
			/* 7*/ Cmd( "set", "r", "right" ),
			/* 8*/ Flow( C.END, 0, 9 ),
			/* 9*/ Cmd( "assign", "m", "n" ),
			/*10*/ Cmd( "mul", "m", "7" ),
			/*11*/ Cmd( "sub", "m", "1" ),
			/*12*/ Cmd( "div", "m", "6" ),
			/*13*/ Cmd( "cat", "r", "!" ),
			/*14*/ Ret( "" ),
			/*15*/ Cmd( "set", "r", "after return" ) ) );
		Assert.Equal( "3", Var( "n" ) );
		Assert.Equal( "3", Var( "m" ) );
		Assert.Equal( "right!", Var( "r" ) );
	}

	static GameWriter DoorRoom( params Ins[] enter )
	{
		GameWriter w = Room( enter );
		// Each state's enter and exit scripts append a marker to log, so a test can read the order
		// in which the scripts ran.
		GameWriter.Goal door = MakeGoal( "door", "closed", "open" );
		door.States[0].Enter.Add( Cmd( "cat", "log", "E1" ) );
		door.States[0].Exit.Add( Cmd( "cat", "log", "X1" ) );
		door.States[1].Enter.Add( Cmd( "cat", "log", "E2" ) );
		door.States[1].Exit.Add( Cmd( "cat", "log", "X2" ) );
		w.Scenes[0].Goals.Add( door );
		return w;
	}

	[Fact]
	public void GoalRunsStateScriptsAndADelayedStateLandsWhenDue()
	{
		// startGoal enters "closed" (E1). nextState exits it and enters "open" (X1E2). toState
		// asks for "closed" only after 500 ms.
		Host host = Play( DoorRoom( Cmd( "set", "log", "" ), Cmd( "startGoal", "door" ), Cmd( "nextState", "door" ),
			Cmd( "toState", "door", "closed", "500" ) ) );
		Assert.Equal( "E1X1E2", Var( "log" ) );
		Assert.Equal( 1, Door().StateIndex );
		host.Frames( 15 ); // 0.375 s of game time (a frame counts at most 25 ms)
		Assert.Equal( 1, Door().StateIndex );
		// 21 frames of 25 ms make 525 ms, past the 500 ms delay, so the door leaves "open" (X2)
		// and enters "closed" (E1).
		host.Frames( 6 );
		Assert.Equal( 0, Door().StateIndex );
		Assert.Equal( "E1X1E2X2E1", Var( "log" ) );
	}

	static GameWriter Boxes( params Ins[] enter )
	{
		GameWriter w = DoorRoom( enter );
		// Box 2 is a destiny waiting on 1, and 3 and 4 wait on 2. Box 5 needs both 1 and 3.
		// Destiny 6 starts unprompted and has 7 and 8 waiting on it.
		w.Boxes.Add( new GameWriter.Box { Id = 1, Script = { Cmd( "set", "solved", "1" ) } } );
		w.Boxes.Add( new GameWriter.Box { Id = 2, Destiny = true, WaitsOn = { 1 } } );
		w.Boxes.Add( new GameWriter.Box { Id = 3, WaitsOn = { 2 } } );
		w.Boxes.Add( new GameWriter.Box { Id = 4, WaitsOn = { 2 } } );
		w.Boxes.Add( new GameWriter.Box { Id = 5, WaitsOn = { 1, 3 } } );
		w.Boxes.Add( new GameWriter.Box { Id = 6, Destiny = true } );
		w.Boxes.Add( new GameWriter.Box { Id = 7, WaitsOn = { 6 } } );
		w.Boxes.Add( new GameWriter.Box { Id = 8, WaitsOn = { 6 } } );
		return w;
	}

	[Fact]
	public void SuccessStartsTheWaitingBoxesAndDestinyPicksItsOutcome()
	{
		// "success 2" comes before box 2 has started, "success 1" runs box 1's script, and
		// "destiny 2 4" resolves box 2 toward box 4.
		Host host = Play( Boxes( Cmd( "success", "2" ), Cmd( "success", "1" ), Cmd( "destiny", "2", "4" ), Cmd( "success", "6" ) ) );
		host.Frames( 1 );
		Assert.True( Box( 1 ).m_isResolved );
		Assert.Equal( "1", Var( "solved" ) );
		// Box 2 was not started when its first success came: only the destiny resolved it.
		Assert.True( Box( 2 ).m_isResolved );
		Assert.Equal( new[] { Box( 4 ) }, Box( 2 ).m_nextBoxes );
		Assert.True( Box( 4 ).m_isStarted );
		Assert.False( Box( 3 ).m_isStarted );
		// A destiny resolved by success settles at random on one of the boxes that wait on it.
		Assert.Single( Box( 6 ).m_nextBoxes );
		Assert.NotEqual( Box( 7 ).m_isStarted, Box( 8 ).m_isStarted );
		// A box starts only once all it waits on are resolved.
		Assert.False( Box( 5 ).m_isStarted );
	}

	[Fact]
	public void SaveKeepsVariablesGoalsAndBoxes()
	{
		// Starting the goal straight in "open" runs only that state's enter script, so log holds
		// "E2" alone.
		Host host = Play( Boxes( Cmd( "set", "log", "" ), Cmd( "startGoal", "door", "open" ), Cmd( "success", "1" ),
			Cmd( "destiny", "2", "3" ) ) );
		host.Frames( 1 );
		Assert.True( Host.Game.Save( 0 ) );
		// Reset clears the variables, which proves that Restore, not leftover state, brings
		// "solved" back.
		Host.Game.Reset();
		Assert.Null( Var( "solved" ) );
		Assert.True( Host.Game.Restore( 0 ) );
		Assert.Equal( "1", Var( "solved" ) );
		Assert.Equal( "E2", Var( "log" ) );
		Assert.Equal( 1, Door().StateIndex );
		Assert.True( Box( 1 ).m_isResolved );
		Assert.Equal( new[] { Box( 3 ) }, Box( 2 ).m_nextBoxes );
		Assert.True( Box( 3 ).m_isStarted );
		Assert.False( Box( 4 ).m_isStarted );
	}

	[Fact]
	public void PluginAndAlertCommandsReachTheirTargets()
	{
		AndroidJavaObject.calls.Clear();
		AndroidJavaObject.answers["callback"] = true;
		try
		{
			Play( Room( Flow( C.IF, 1, 2, "callback", "hello" ), Cmd( "set", "taken", "yes" ), Cmd( "alert", "hi there" ) ) );
		}
		finally
		{
			// The answer is removed even if Play throws, so later tests do not see it.
			AndroidJavaObject.answers.Remove( "callback" );
		}
		Assert.Equal( new[] { "com.plugin.AgePlugin.callback(hello)" }, AndroidJavaObject.calls );
		Assert.Equal( "yes", Var( "taken" ) );
		Assert.Contains( "hi there", Debug.messages );
	}

	[Fact]
	public void APlugInEventRunsTheScenesHandler()
	{
		GameWriter w = Room();
		w.Scenes[0].Events.Add( Event( 23, "paid", "", Cmd( "set", "got", "paid" ) ) );
		Host host = Play( w );
		// The scene's handler is keyed to "paid", so another name runs nothing.
		host.Main.OnPluginEvent( "other" );
		Assert.Null( Var( "got" ) );
		host.Main.OnPluginEvent( "paid" );
		Assert.Equal( "paid", Var( "got" ) );
	}

	[Fact]
	public void AnimCommandsPlayFaceAndFollowANewDefault()
	{
		// Trace: JUMP facing LEFT gives "A" and "L". After STOP, setDefaultStop makes the stopped
		// object play IDLE, giving "I", so the log is "ALI".
		GameWriter w = Room(
			/* 0*/ Cmd( "show" ).O( "Oa" ),
			/* 1*/ Cmd( "set", "log", "" ),
			/* 2*/ Cmd( "anim", "JUMP", "LEFT" ).O( "Oa" ),
			/* 3*/ Flow( C.IF, 4, 5, "isAnim", "JUMP" ).O( "Oa" ),
			/* 4*/ Cmd( "cat", "log", "A" ),
			/* 5*/ Flow( C.IF, 6, 7, "isDir", "LEFT" ).O( "Oa" ),
			/* 6*/ Cmd( "cat", "log", "L" ),
			/* 7*/ Cmd( "anim", "STOP" ).O( "Oa" ),
			/* 8*/ Cmd( "setDefaultStop", "IDLE" ).O( "Oa" ),
			/* 9*/ Flow( C.IF, 10, 11, "isAnim", "IDLE" ).O( "Oa" ),
			/*10*/ Cmd( "cat", "log", "I" ) );
		Spr look = new Spr();
		// JUMP and IDLE have only LEFT poses, so the anim and isDir checks rely on the object
		// facing LEFT.
		w.AddObj( "Oa" ).Pose( "STOP", AnimDir.RIGHT, look ).Pose( "STOP", AnimDir.LEFT, look ).Pose( "JUMP", AnimDir.LEFT, look )
			.Pose( "IDLE", AnimDir.LEFT, look );
		w.Put( w.Scenes[0], "Oa", 40, 40 );
		Play( w );
		Assert.Equal( "ALI", Var( "log" ) );
	}

	[Fact]
	public void PostWithBadArgumentsReportsFailure()
	{
		// Every command answers false to arguments it cannot use; an IF on it takes the false way.
		Play( Room( Cmd( "set", "r", "no" ), Flow( C.IF, 2, 3, "post" ), Cmd( "set", "r", "yes" ) ) );
		Assert.Equal( "no", Var( "r" ) );
	}

	// A talking profile plays its frames in runs drawn from three groups; with one frame or none
	// in a group the runs must still end.
	[Fact]
	public async Task AnimsOfFewFramesPlayOn()
	{
		GameWriter w = Room( Cmd( "show" ).O( "Oa" ), Cmd( "anim", "WALK", "LEFT" ).O( "Oa" ) );
		Spr look = new Spr();
		GameWriter.Obj oa = w.AddObj( "Oa" );
		// Four frames each for WALK and TALK, but only two for MUTE, so its groups get one frame
		// or none.
		for( int i = 0; i < 4; i ++ )
			oa.Pose( "WALK", AnimDir.LEFT, look ).Pose( "TALK", AnimDir.LEFT, look );
		oa.Pose( "MUTE", AnimDir.LEFT, look ).Pose( "MUTE", AnimDir.LEFT, look );
		oa.Anim( "TALK" ).Profile = (int)PROFILE.CALM;
		oa.Anim( "MUTE" ).Profile = (int)PROFILE.ANGRY;
		oa.Anim( "TALK" ).FrameRate = oa.Anim( "MUTE" ).FrameRate = 20;
		w.Put( w.Scenes[0], "Oa", 40, 40 );
		// Runs off the test thread so a run that never ends can be timed out.
		Task run = Task.Run( () =>
		{
			Host host = Play( w );
			SceneObj so = Host.Game.GetCurrentScene().FindSceneObj( "Oa" );
			so.SetAnim( "TALK" );
			host.Seconds( 2f );
			so.SetAnim( "MUTE" );
			host.Seconds( 2f );
		} );
		// If the play has not finished within 20 s, the delay wins and the test fails instead of
		// hanging.
		Assert.Same( run, await Task.WhenAny( run, Task.Delay( 20000 ) ) );
		await run;
	}
}
