using UnityEngine;

/// <summary>
/// The component Unity starts: it makes the globals, boots the game from its files and runs it
/// frame after frame.
/// </summary>
public class Main : MonoBehaviour
{
	public void Start( )
	{
		G._97 = Application.persistentDataPath + "/";
		G._98 = Application.streamingAssetsPath + "/game.dat";
		G._99 = Application.streamingAssetsPath + "/graphics.dat";
		G._101 = Application.persistentDataPath + "/settings.dat";

		G._124 = new Material( Shader.Find( "AGE/Fade" ) );
		G._126 = new Material( Shader.Find( "AGE/Opaque" ) );
		G._127 = new Material( Shader.Find( "AGE/AlphaPre" ) );
		G._128 = new Material( Shader.Find( "AGE/Fade" ) );
		G._129 = new Material( Shader.Find( "AGE/AlphaPre" ) );

		G._122 = new GraphicsDevice();
		G._123 = new FontType();
		G._123.LoadBuiltIn( 1f );

		G._130 = new Game();
		G._130.__63();
		G._130.__51();
	}

	public void Update( )
	{
		G._130.__28();
	}

	// Unity calls this on the camera's components once the camera has rendered.
	public void OnPostRender( )
	{
		G._130.__185();
	}

	// The platform's plug-in sends its events to this component by name, as the engine's messages.
	public void OnPluginEvent( string name )
	{
		G._130.__184( name );
	}

	public void OnApplicationPause( bool pause )
	{
		G._130.__186( pause );
	}
}
