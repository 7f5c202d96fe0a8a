// Stands in for the Unity engine's Resources: Load reads the files under the Resources folder next
// to the program, a path naming a file without its extension.
using System;
using System.IO;

namespace UnityEngine
{
	public class Resources
	{
		// A TextAsset comes from a .txt or .bytes file, a Texture2D from a .png file; null when no
		// such file is there.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(file);
			if( !Directory.Exists(folder) )
				return null;
			foreach( string candidate in Directory.GetFiles(folder, Path.GetFileName(file) + ".*") )
			{
				if( Path.GetFileNameWithoutExtension(candidate) != Path.GetFileName(file) )
					continue;
				string extension = Path.GetExtension(candidate).ToLowerInvariant();
				if( (extension == ".txt" || extension == ".bytes") && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) )
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(candidate));
					asset.name = Path.GetFileName(file);
					return asset;
				}
				if( extension == ".png" && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) )
				{
					Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
					texture.LoadImage(File.ReadAllBytes(candidate));
					texture.name = Path.GetFileName(file);
					return texture;
				}
			}
			return null;
		}
	}
}
