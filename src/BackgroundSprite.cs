/// <summary>
/// A scene image of _16 x _17 pixels in pages (_391) of 1024 pixels, _463 columns by _464 rows;
/// with no rows it is one page. __479 shows or hides it (m_visible).
/// </summary>
public class BackgroundSprite
{
	public int _16;
	public int _17;
	public Sprite[] _391;
	public int _463;
	public int _464;
	public bool m_visible = true;

	public void __479( bool visible )
	{
		m_visible = visible;
	}

	public void __53( Asset asset )
	{
		for( int i = 0; i < _391.Length; i ++ )
			if( _391[i] != null )
				_391[i].__53( asset );
	}

	public void __54( )
	{
		for( int i = 0; i < _391.Length; i ++ )
			if( _391[i] != null )
				_391[i].__54();
	}
}
