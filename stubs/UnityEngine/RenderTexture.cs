// Stands in for the Unity engine's RenderTexture: a texture drawn into. Nothing is drawn; it keeps
// its size, active is the target of the drawing (null for the screen), and released temporary
// textures are handed out again as the engine's pool does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		private static List<RenderTexture> s_freeTemporaries = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }

		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			for( int i = 0; i < s_freeTemporaries.Count; i ++ )
			{
				RenderTexture texture = s_freeTemporaries[i];
				if( texture.width == width && texture.height == height && texture.depth == depthBuffer )
				{
					s_freeTemporaries.RemoveAt(i);
					return texture;
				}
			}
			return new RenderTexture(width, height, depthBuffer);
		}

		// As in the engine, releasing nothing does nothing.
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if( temp == null )
				return;
			s_freeTemporaries.Add(temp);
		}
	}
}
