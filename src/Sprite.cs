using UnityEngine;

/// <summary>
/// An image of the graphics file: its PNG bytes are m_size bytes at m_offset there, loaded into
/// m_texture (drawn through m_material) by LoadContent and freed by UnloadContent. m_rect is where Set places it on screen.
/// </summary>
public class Sprite
{
	public Material m_material;
	public Texture2D m_texture;
	public Rectangle m_rect;
	public int m_width;
	public int m_height;
	public PACKGROUP m_packGroup;
	public string m_sceneUid = string.Empty;
	public int m_offset;
	public int m_size;

	// A sprite already loaded stays as it is.
	public void LoadContent( Asset asset )
	{
		if( m_texture != null )
			return;
		asset.Seek( m_offset );
		byte[] imageData = asset.ReadBytes( m_size );

		// LoadImage gives the texture the size of the decoded image.
		m_texture = new Texture2D( 4, 4, TextureFormat.RGBA32, false );
		m_texture.LoadImage( imageData );
		m_texture.filterMode = FilterMode.Bilinear;
		m_texture.wrapMode = TextureWrapMode.Clamp;

		// Images of a game with straight alpha (m_isStraightAlpha) are drawn post-multiplied, others
		// premultiplied, as GraphicsDevice tints them.
		m_material = new Material( G.Game.GetShader( G.Game.m_isStraightAlpha ? SHADER.ALPHA_POSTMULTIPLIED : SHADER.ALPHA_PREMULTIPLIED ) );
		m_material.mainTexture = m_texture;
	}

	public void UnloadContent( )
	{
		if( m_texture == null )
			return;
		G.Destroy( m_material );
		m_material = null;
		G.Destroy( m_texture );
		m_texture = null;
	}

	public void Set( int x, int y, int width, int height )
	{
		m_rect = new Rectangle( x, y, width, height );
	}
}
