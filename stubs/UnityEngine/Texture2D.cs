// Stands in for the Unity engine's Texture2D. No pixels are kept: LoadImage takes the image's size
// from its PNG header.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		// Takes PNG bytes; on success the texture gets the image's width and height (the IHDR
		// chunk, which follows the signature) and true is returned.
		public bool LoadImage(byte[] data)
		{
			if( data.Length < 24 )
				return false;
			for( int i = 0; i < PngSignature.Length; i ++ )
			{
				if( data[i] != PngSignature[i] )
					return false;
			}
			if( data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R' )
				return false;
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}

		private static int BigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}
