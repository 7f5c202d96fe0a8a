using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a game file (game data, graphics or a save) in the encoding G's writers write:
/// little-endian numbers, strings as a 16-bit byte count then UTF-8 bytes.
/// </summary>
public class Asset
{
	// Set while a save is read (Game.__32); saves use the same encoding as the game data.
	public bool _0;

	private FileStream m_stream;

	public Asset( string file )
	{
		m_stream = new FileStream( file, FileMode.Open, FileAccess.Read );
	}

	public void Close( )
	{
		m_stream.Dispose();
	}

	public void __2( int position )
	{
		m_stream.Position = position;
	}

	// A 32-bit header value.
	public int __5( )
	{
		return __11();
	}

	public byte[] __6( int count )
	{
		byte[] data = new byte[count];
		m_stream.ReadExactly( data, 0, count );
		return data;
	}

	public bool __7( )
	{
		return __9() != 0;
	}

	public int __8( )
	{
		return (sbyte)m_stream.ReadByte();
	}

	public int __9( )
	{
		return m_stream.ReadByte();
	}

	public int __10( )
	{
		byte[] b = __6( 2 );
		return (short)( b[0] | ( b[1] << 8 ) );
	}

	public int __11( )
	{
		return G.__11( m_stream );
	}

	public string __12( )
	{
		return G.__12( m_stream );
	}

	// One text per language.
	public Term __15( )
	{
		Term term = new Term();
		for( int i = 0; i < G._130._193.Length; i ++ )
			term._630[i] = __12();
		return term;
	}

	public Color __16( int r, int g, int b )
	{
		return G.__97( __12(), r, g, b );
	}

	public Script __17( )
	{
		Script script = new Script();
		script.__51( this );
		return script;
	}

	// A sprite is present or not; its PNG bytes stay in the graphics file until Sprite.__53.
	public Sprite __18( )
	{
		if( __7() == false )
			return null;
		Sprite sprite = new Sprite();
		sprite.m_offset = __11();
		sprite.m_size = __11();
		sprite._626 = __10();
		sprite._627 = __10();
		return sprite;
	}

	// A background of _463 columns and _464 rows of pages; with no rows it is one sprite.
	public BackgroundSprite __19( )
	{
		if( __7() == false )
			return null;
		BackgroundSprite background = new BackgroundSprite();
		background._16 = __10();
		background._17 = __10();
		background._463 = __10();
		background._464 = __10();
		background._391 = new Sprite[background._464 == 0 ? 1 : background._463 * background._464];
		for( int i = 0; i < background._391.Length; i ++ )
			background._391[i] = __18();
		return background;
	}

	public Mask __20( )
	{
		Mask mask = new Mask();
		mask._414 = __11();
		mask._415 = __11();
		return mask;
	}

	public Sound __21( Sound.TYPE type )
	{
		Sound sound = new Sound( type );
		sound._290 = __12();
		sound.m_data = __6( __11() );
		return sound;
	}
}
