using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a game file (game data, graphics or a save) in the encoding G's writers write:
/// little-endian numbers, strings as a 16-bit byte count then UTF-8 bytes.
/// </summary>
public class Asset
{
	// Set for a save (Game.Restore), which is read with compression on; saves use the same encoding as the game data.
	public bool m_isCompressed;

	private FileStream m_stream;

	public Asset( string file )
	{
		m_stream = new FileStream( file, FileMode.Open, FileAccess.Read );
	}

	public void Close( )
	{
		m_stream.Dispose();
	}

	public void Seek( int position )
	{
		m_stream.Position = position;
	}

	// A 32-bit header value.
	public int ReadHeader( )
	{
		return ReadInt();
	}

	public byte[] ReadBytes( int count )
	{
		byte[] data = new byte[count];
		m_stream.ReadExactly( data, 0, count );
		return data;
	}

	public bool ReadBool( )
	{
		return ReadByte() != 0;
	}

	public int ReadSByte( )
	{
		return (sbyte)m_stream.ReadByte();
	}

	public int ReadByte( )
	{
		return m_stream.ReadByte();
	}

	public int ReadShort( )
	{
		byte[] b = ReadBytes( 2 );
		return (short)( b[0] | ( b[1] << 8 ) );
	}

	public int ReadInt( )
	{
		return G.ReadInt( m_stream );
	}

	public string ReadString( )
	{
		return G.ReadString( m_stream );
	}

	// One text per language.
	public Term ReadTerm( )
	{
		Term term = new Term();
		for( int i = 0; i < G.Game.m_languages.Length; i ++ )
			term.m_texts[i] = ReadString();
		return term;
	}

	public Color ReadColor( int r, int g, int b )
	{
		return G.ParseColor( ReadString(), r, g, b );
	}

	public Script ReadScript( )
	{
		Script script = new Script();
		script.Load( this );
		return script;
	}

	// A sprite is present or not; its PNG bytes stay in the graphics file until Sprite.LoadContent.
	public Sprite ReadSprite( )
	{
		if( ReadBool() == false )
			return null;
		Sprite sprite = new Sprite();
		sprite.m_offset = ReadInt();
		sprite.m_size = ReadInt();
		sprite.m_width = ReadShort();
		sprite.m_height = ReadShort();
		return sprite;
	}

	// A background of m_columns columns and m_rows rows of pages; with no rows it is one sprite.
	public BackgroundSprite ReadBackground( )
	{
		if( ReadBool() == false )
			return null;
		BackgroundSprite background = new BackgroundSprite();
		background.m_width = ReadShort();
		background.m_height = ReadShort();
		background.m_columns = ReadShort();
		background.m_rows = ReadShort();
		background.m_sprites = new Sprite[background.m_rows == 0 ? 1 : background.m_columns * background.m_rows];
		for( int i = 0; i < background.m_sprites.Length; i ++ )
			background.m_sprites[i] = ReadSprite();
		return background;
	}

	public Mask ReadMask( )
	{
		Mask mask = new Mask();
		mask.m_offset = ReadInt();
		mask.m_size = ReadInt();
		return mask;
	}

	public Sound ReadSound( Sound.TYPE type )
	{
		Sound sound = new Sound( type );
		sound.m_name = ReadString();
		sound.m_data = ReadBytes( ReadInt() );
		return sound;
	}
}
