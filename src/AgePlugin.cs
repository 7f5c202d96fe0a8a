using UnityEngine;

/// <summary>
/// The bridge to the platform's plug-in: the callback command hands a name to the plug-in's Java
/// class, which answers whether it took it.
/// </summary>
public static class AgePlugin
{
	private const string JavaClass = "com.plugin.AgePlugin";

	public static bool Callback( string name )
	{
		AndroidJavaClass plugin = new AndroidJavaClass( JavaClass );
		return plugin.CallStatic<bool>( "callback", name );
	}
}
