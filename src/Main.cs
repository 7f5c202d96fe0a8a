using UnityEngine;

/// <summary>
/// The component Unity starts: it makes the globals, boots the game from its files and runs it
/// frame after frame.
/// </summary>
public class Main : MonoBehaviour
{
	public void Start( )
	{
		G.SaveFolder = Application.persistentDataPath + "/";
		G.GameDataFile = Application.streamingAssetsPath + "/game.dat";
		G.GraphicsFile = Application.streamingAssetsPath + "/graphics.dat";
		G.SettingsFile = Application.persistentDataPath + "/settings.dat";

		G.FillMaterial = new Material( Shader.Find( "AGE/Fade" ) );
		G.OpaqueMaterial = new Material( Shader.Find( "AGE/Opaque" ) );
		G.TextureMaterial = new Material( Shader.Find( "AGE/AlphaPre" ) );
		G.FadeMaterial = new Material( Shader.Find( "AGE/Fade" ) );
		G.BlendMaterial = new Material( Shader.Find( "AGE/AlphaPre" ) );

		G.Device = new GraphicsDevice();
		G.BuiltInFont = new FontType();
		G.BuiltInFont.LoadBuiltIn( 1f );

		G.Game = new Game();
		G.Game.Init();
		G.Game.Load();
	}

	public void Update( )
	{
		G.Game.Update();
	}

	// Unity calls this on the camera's components once the camera has rendered.
	public void OnPostRender( )
	{
		G.Game.Render();
	}

	// The platform's plug-in sends its events to this component by name, as the engine's messages.
	public void OnPluginEvent( string name )
	{
		G.Game.FirePluginEvent( name );
	}

	public void OnApplicationPause( bool pause )
	{
		G.Game.OnApplicationPause( pause );
	}
}
