using UnityEngine;

/// <summary>
/// An image of the graphics file: its PNG bytes are m_size bytes at m_offset there, loaded into
/// _12 (drawn through _11) by __53 and freed by __54. _21 is where Set places it on screen.
/// </summary>
public class Sprite
{
	public Material _11;
	public Texture2D _12;
	public Rectangle _21;
	public int _626;
	public int _627;
	public PACKGROUP _628;
	public string _629 = string.Empty;
	public int m_offset;
	public int m_size;

	// A sprite already loaded stays as it is.
	public void __53( Asset asset )
	{
		if( _12 != null )
			return;
		asset.__2( m_offset );
		byte[] imageData = asset.__6( m_size );

		// LoadImage gives the texture the size of the decoded image.
		_12 = new Texture2D( 4, 4, TextureFormat.RGBA32, false );
		_12.LoadImage( imageData );
		_12.filterMode = FilterMode.Bilinear;
		_12.wrapMode = TextureWrapMode.Clamp;

		// Images of a game with straight alpha (_190) are drawn post-multiplied, others
		// premultiplied, as GraphicsDevice tints them.
		_11 = new Material( G._130.__116( G._130._190 ? SHADER.ALPHA_POSTMULTIPLIED : SHADER.ALPHA_PREMULTIPLIED ) );
		_11.mainTexture = _12;
	}

	public void __54( )
	{
		if( _12 == null )
			return;
		G.__108( _11 );
		_11 = null;
		G.__108( _12 );
		_12 = null;
	}

	public void Set( int x, int y, int width, int height )
	{
		_21 = new Rectangle( x, y, width, height );
	}
}
