using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Plays the engine for a test as example/ does: writes the game, starts the start component on it
/// and steps frames with input. Screen pixels equal the game's pixels, so a click at x, y lands on
/// the game's x, y.
/// </summary>
public class Host
{
	public const float Step = 1f / 30f;

	public string Folder;
	public Main Main;

	public static Host Boot( GameWriter writer, string folder = null )
	{
		Host host = new Host();
		host.Folder = folder ?? Path.Combine( Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( host.Folder );
		writer.Write( host.Folder );
		// The game's terms load once a process, as a game boots once; each test boots its own.
		typeof( Localization ).GetField( "m_loaded", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, false );
		Debug.messages.Clear();
		Application.quitRequested = false;
		Application.streamingAssetsPath = host.Folder;
		Application.persistentDataPath = host.Folder;
		Screen.width = writer.ScreenW;
		Screen.height = writer.ScreenH;
		Time.time = 0f;
		Input.SetMouseButton( 0, false );
		Input.SetMouseButton( 1, false );
		Input.SetTouches();
		Camera.main = new Camera();
		host.Main = new Main();
		host.Main.Start();
		return host;
	}

	/// <summary>
	/// Boots the game in the folder (a new one when none is given), leaves its menu and enters the
	/// scene as a jump does, so its enter event runs.
	/// </summary>
	public static Host Enter( GameWriter writer, string scene, string folder = null )
	{
		Host host = Boot( writer, folder );
		host.Frames( 1 );
		Game.m_menuGame.Close();
		Game.ChangeScene( scene );
		return host;
	}

	public static Game Game
	{
		get { return G.Game; }
	}

	public void Frames( int count )
	{
		for( int i = 0; i < count; i ++ )
		{
			Time.deltaTime = Step;
			Time.time += Step;
			Main.Update();
			Main.OnPostRender();
			Input.NextFrame();
		}
	}

	public void Seconds( float seconds )
	{
		Frames( (int)Math.Ceiling( seconds / Step ) );
	}

	/// <summary>
	/// A click at game pixels x, y (button 0 left, 1 right): pressed for a frame, then released.
	/// </summary>
	public void Click( int x, int y, int framesAfter = 5, int button = 0 )
	{
		Input.SetMouse( x, Screen.height - y );
		Input.SetMouseButton( button, true );
		Frames( 1 );
		Input.SetMouseButton( button, false );
		Frames( framesAfter );
	}

	/// <summary>The draw calls of the next frame.</summary>
	public int Draws( )
	{
		int before = Graphics.drawCalls;
		Frames( 1 );
		return Graphics.drawCalls - before;
	}

	/// <summary>The value of the game variable, or null when it is not set.</summary>
	public static string Var( string name )
	{
		Variable v = Game.FindVariable( name );
		return v == null ? null : v.m_value;
	}

	public void Key( string name )
	{
		Input.SetKey( name, true );
		Frames( 1 );
		Input.SetKey( name, false );
	}
}
