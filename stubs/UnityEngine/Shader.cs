// Stands in for the Unity engine's Shader. Nothing is compiled: Find gives one shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		// Every stand-in shader has a single pass.
		public int passCount
		{
			get { return 1; }
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if( !s_shaders.TryGetValue(name, out shader) )
			{
				shader = new Shader();
				shader.name = name;
				s_shaders.Add(name, shader);
			}
			return shader;
		}
	}
}
