using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the engine's part for the game's start component: given a game folder, it makes the
/// camera and the component, calls the component's messages as Unity does (Start once, then each
/// frame Update and the draw callback), steps Time.deltaTime, feeds the input that its arguments
/// give and stops after the frames asked for. Debug.Log prints what the game logs.
///
/// Usage: Example &lt;game folder&gt; [frames] [click:x,y@frame] [right:x,y@frame] [press:x,y@frame] [drag:x,y@frame] [touch:x,y@frame] [fingers:n@frame] [key:name@frame] [plugin:name@frame]
/// x and y are screen pixels from the top-left corner; key names are Unity's (escape, space...).
/// right holds the right mouse button; press, drag and touch give one finger that begins, moves or
/// lifts; fingers puts n fingers, still, at the last touch position; plugin hands the plug-in's event
/// to the component before Update. After the run, each call the game made to the plug-in is printed.
/// </summary>
public static class Example
{
	const float Step = 1f / 30f;

	public static int Main( string[] args )
	{
		if( args.Length < 1 )
		{
			Console.Error.WriteLine( "usage: Example <game folder> [frames] [click:x,y@frame] [right:x,y@frame] [press:x,y@frame] [drag:x,y@frame] [touch:x,y@frame] [fingers:n@frame] [key:name@frame] [plugin:name@frame]" );
			return 2;
		}
		int frames = args.Length > 1 ? int.Parse( args[1] ) : 60;
		List<string[]> inputs = new List<string[]>();
		for( int i = 2; i < args.Length; i ++ )
		{
			string[] kindRest = args[i].Split( ':', 2 );
			string[] whatFrame = kindRest[1].Split( '@' );
			inputs.Add( new string[] { kindRest[0], whatFrame[0], whatFrame[1] } );
		}

		Application.streamingAssetsPath = Path.GetFullPath( args[0] );
		Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "example-saves" );
		Directory.CreateDirectory( Application.persistentDataPath );

		Camera.main = new Camera();
		Main main = new Main();
		main.Start();
		int frame = 0;
		Vector2 lastTouch = new Vector2( 0f, 0f );
		for( ; frame < frames && !Application.quitRequested; frame ++ )
		{
			Input.SetMouseButton( 0, false );
			Input.SetMouseButton( 1, false );
			Input.SetTouches();
			foreach( string[] input in inputs )
			{
				if( int.Parse( input[2] ) != frame )
					continue;
				if( input[0] == "key" )
				{
					Input.SetKey( input[1], true );
					continue;
				}
				if( input[0] == "plugin" )
				{
					main.OnPluginEvent( input[1] );
					continue;
				}
				if( input[0] == "fingers" )
				{
					Touch[] touches = new Touch[int.Parse( input[1] )];
					for( int t = 0; t < touches.Length; t ++ )
						touches[t] = new Touch { position = lastTouch, phase = TouchPhase.Stationary };
					Input.SetTouches( touches );
					continue;
				}
				string[] xy = input[1].Split( ',' );
				Vector2 position = new Vector2( float.Parse( xy[0] ), Screen.height - float.Parse( xy[1] ) );
				if( input[0] == "touch" || input[0] == "press" || input[0] == "drag" )
				{
					TouchPhase phase = input[0] == "press" ? TouchPhase.Began : input[0] == "drag" ? TouchPhase.Moved : TouchPhase.Ended;
					Input.SetTouches( new Touch { position = position, phase = phase } );
					lastTouch = position;
				}
				else
				{
					Input.SetMouse( position.x, position.y );
					Input.SetMouseButton( input[0] == "right" ? 1 : 0, true );
				}
			}
			Time.deltaTime = Step;
			Time.time += Step;
			main.Update();
			main.OnPostRender();
			Input.NextFrame();
			foreach( string[] input in inputs )
				if( input[0] == "key" && int.Parse( input[2] ) == frame )
					Input.SetKey( input[1], false );
		}
		foreach( string call in AndroidJavaObject.calls )
			Console.WriteLine( "plug-in call: " + call );
		Console.WriteLine( "frames run: " + frame + ", draw calls: " + Graphics.drawCalls + ( Application.quitRequested ? ", the game quit" : string.Empty ) );
		return 0;
	}
}
