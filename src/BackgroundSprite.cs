/// <summary>
/// A scene image of m_width x m_height pixels in pages (m_sprites) of 1024 pixels, m_columns columns by m_rows rows;
/// with no rows it is one page. SetVisible shows or hides it (m_visible).
/// </summary>
public class BackgroundSprite
{
	public int m_width;
	public int m_height;
	public Sprite[] m_sprites;
	public int m_columns;
	public int m_rows;
	public bool m_visible = true;

	public void SetVisible( bool visible )
	{
		m_visible = visible;
	}

	public void LoadContent( Asset asset )
	{
		for( int i = 0; i < m_sprites.Length; i ++ )
			if( m_sprites[i] != null )
				m_sprites[i].LoadContent( asset );
	}

	public void UnloadContent( )
	{
		for( int i = 0; i < m_sprites.Length; i ++ )
			if( m_sprites[i] != null )
				m_sprites[i].UnloadContent();
	}
}
