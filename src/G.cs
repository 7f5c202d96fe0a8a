using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The globals of the running game and the helpers shared by every class. Numbers in the files
/// are little-endian; a string is a 16-bit byte count followed by its UTF-8 bytes.
/// </summary>
public static class G
{
	public static Game Game;
	public static GraphicsDevice Device;
	// The built-in font, kept until the game's fonts are read (Game.LoadGameData releases it).
	public static FontType BuiltInFont;
	public static Material FillMaterial;
	public static Material OpaqueMaterial;
	public static Material TextureMaterial;
	public static Material FadeMaterial;
	public static Material BlendMaterial;

	// Version of this program; game data that asks for a newer one sets Game.m_isEarlyAccess.
	public static int[] Version = new int[3] { 1, 0, 0 };

	// Input modes: InputMode is the one this build takes (0 mouse, 1 touch, 2 both); with InputModeBoth, mouse and
	// touch both, InputManager follows whichever the player uses. IsTouchMode is true while touch is in use.
	public static int InputMode = 2;
	public static int InputModeBoth = 2;
	public static bool IsTouchMode = true;

	// Frame rates for high and low quality.
	public static int HighFrameRate = 60;
	public static int LowFrameRate = 30;

	// Screen size and full screen, as the device has them when the game boots (Game.Init); read
	// from the Screen each time, since a value kept from an earlier boot would be stale.
	public static int DeviceWidth
	{
		get { return Screen.width; }
	}
	public static int DeviceHeight
	{
		get { return Screen.height; }
	}
	public static bool IsDeviceFullScreen
	{
		get { return Screen.fullScreen; }
	}

	// Screen rectangle and its ratio; view rectangle on the screen and its ratio (Game.ApplyResolution).
	public static Rectangle ScreenRect;
	public static float ScreenRatio;
	public static Rectangle ViewRect;
	public static float ViewRatio;

	// Save folder (with its trailing separator), game data file, graphics file, settings file.
	public static string SaveFolder = string.Empty;
	public static string GameDataFile = string.Empty;
	public static string GraphicsFile = string.Empty;
	public static string SettingsFile = string.Empty;

	private static System.Random m_random = new System.Random();



	public static float Clamp( float value )
	{
		if( value < 0f )
			return 0f;
		if( value > 1f )
			return 1f;
		return value;
	}

	// Names compare without regard to case.
	public static int Compare( string a, string b )
	{
		return string.Compare( a, b, StringComparison.OrdinalIgnoreCase );
	}

	public static int ReadByte( byte[] data, ref int offset )
	{
		int value = data[offset];
		offset += 1;
		return value;
	}

	public static int ReadShort( byte[] data, ref int offset )
	{
		int value = (short)( data[offset] | ( data[offset + 1] << 8 ) );
		offset += 2;
		return value;
	}

	public static string ReadString( byte[] data, ref int offset )
	{
		int count = data[offset] | ( data[offset + 1] << 8 );
		offset += 2;
		string value = Encoding.UTF8.GetString( data, offset, count );
		offset += count;
		return value;
	}

	public static int ReadInt( Stream stream )
	{
		byte[] b = new byte[4];
		stream.ReadExactly( b, 0, 4 );
		return b[0] | ( b[1] << 8 ) | ( b[2] << 16 ) | ( b[3] << 24 );
	}

	public static string ReadString( Stream stream )
	{
		byte[] b = new byte[2];
		stream.ReadExactly( b, 0, 2 );
		byte[] text = new byte[b[0] | ( b[1] << 8 )];
		stream.ReadExactly( text, 0, text.Length );
		return Encoding.UTF8.GetString( text );
	}

	// This is the Android build: a handheld device with touch input.
	public static bool IsHandheld( )
	{
		return true;
	}

	// This is the Android build: a mobile platform, with one screen resolution and no keyboard.
	public static bool IsMobile( )
	{
		return true;
	}

	public static bool FileExists( string file )
	{
		return File.Exists( file );
	}

	public static Asset OpenAsset( string file )
	{
		if( FileExists( file ) == false )
			return null;
		return new Asset( file );
	}

	public static void WriteBool( Stream stream, bool value )
	{
		stream.WriteByte( (byte)( value ? 1 : 0 ) );
	}

	public static void WriteByte( Stream stream, int value )
	{
		stream.WriteByte( (byte)value );
	}

	public static void WriteShort( Stream stream, int value )
	{
		stream.WriteByte( (byte)value );
		stream.WriteByte( (byte)( value >> 8 ) );
	}

	public static void WriteInt( Stream stream, int value )
	{
		stream.WriteByte( (byte)value );
		stream.WriteByte( (byte)( value >> 8 ) );
		stream.WriteByte( (byte)( value >> 16 ) );
		stream.WriteByte( (byte)( value >> 24 ) );
	}

	public static void WriteString( Stream stream, string value )
	{
		byte[] text = Encoding.UTF8.GetBytes( value );
		WriteShort( stream, text.Length );
		stream.Write( text, 0, text.Length );
	}

	// "scene/object" gives both names; an object alone leaves the scene empty.
	public static void SplitSceneObject( string value, ref string scene, ref string obj )
	{
		int slash = value.IndexOf( '/' );
		if( slash == -1 )
		{
			scene = string.Empty;
			obj = value;
		}
		else
		{
			scene = value.Substring( 0, slash );
			obj = value.Substring( slash + 1 );
		}
	}

	public static float Lerp( float t, float from, float to )
	{
		return from + ( to - from ) * t;
	}

	// Eases t (0..1) from 'from' to 'to': slow at the start with easeIn, slow at the end with easeOut.
	public static float Ease( float t, float from, float to, bool easeIn, bool easeOut )
	{
		if( easeIn && easeOut )
			t = t * t * ( 3f - 2f * t );
		else if( easeIn )
			t = t * t;
		else if( easeOut )
			t = 1f - ( 1f - t ) * ( 1f - t );
		return Lerp( t, from, to );
	}

	public static float Distance( int x1, int y1, int x2, int y2 )
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		return Mathf.Sqrt( dx * dx + dy * dy );
	}

	public static int DistanceSquared( int x1, int y1, int x2, int y2 )
	{
		int dx = x2 - x1;
		int dy = y2 - y1;
		return dx * dx + dy * dy;
	}

	// The angle (0..2 pi) whose sine steps x and cosine steps y from the first point to the second:
	// 0 goes down the screen, pi / 2 to the right. The same point gives -1.
	public static float GetAngle( int x1, int y1, int x2, int y2 )
	{
		if( x1 == x2 && y1 == y2 )
			return -1f;
		float angle = Mathf.Atan2( x2 - x1, y2 - y1 );
		if( angle < 0f )
			angle += Mathf.PI * 2f;
		return angle;
	}

	// A position in thousandths of a pixel moved to the centre of its 16-pixel cell.
	public static int CentreInCell( int value )
	{
		return value / 16000 * 16000 + 8000;
	}

	public static int ParseDirection( string name )
	{
		switch( name.ToUpper() )
		{
		case "LEFT": return AnimDir.LEFT;
		case "RIGHT": return AnimDir.RIGHT;
		case "FRONT": return AnimDir.FRONT;
		case "BACK": return AnimDir.BACK;
		case "FL": return AnimDir.FL;
		case "FR": return AnimDir.FR;
		case "BL": return AnimDir.BL;
		case "BR": return AnimDir.BR;
		}
		return -1;
	}

	// The side to face when the direction of an angle is missing: right or left by the way it goes,
	// the current direction when it goes straight down or up.
	public static int GetSideOfAngle( float angle, int current )
	{
		int position = GetRingPosition( GetDirectionOfAngle( angle ) );
		if( position >= 1 && position <= 3 )
			return AnimDir.RIGHT;
		if( position >= 5 && position <= 7 )
			return AnimDir.LEFT;
		return current;
	}

	// The nearest of the eight directions to an angle of GetAngle; -1 (no angle) gives -1.
	public static int GetDirectionOfAngle( float angle )
	{
		if( angle < 0f )
			return -1;
		int position = (int)Mathf.Round( angle / ( Mathf.PI / 4f ) ) % 8;
		return GetDirectionAtRing( position );
	}

	// The eight-step ring turns counter-clockwise on screen from the front:
	// 0 FRONT, 1 FR, 2 RIGHT, 3 BR, 4 BACK, 5 BL, 6 LEFT, 7 FL.
	public static int GetDirectionAtRing( int position )
	{
		switch( position )
		{
		case 0: return AnimDir.FRONT;
		case 1: return AnimDir.FR;
		case 2: return AnimDir.RIGHT;
		case 3: return AnimDir.BR;
		case 4: return AnimDir.BACK;
		case 5: return AnimDir.BL;
		case 6: return AnimDir.LEFT;
		case 7: return AnimDir.FL;
		}
		return -1;
	}

	// A direction's position on the ring of GetDirectionAtRing.
	public static int GetRingPosition( int dir )
	{
		switch( dir )
		{
		case AnimDir.FRONT: return 0;
		case AnimDir.FR: return 1;
		case AnimDir.RIGHT: return 2;
		case AnimDir.BR: return 3;
		case AnimDir.BACK: return 4;
		case AnimDir.BL: return 5;
		case AnimDir.LEFT: return 6;
		case AnimDir.FL: return 7;
		}
		return -1;
	}

	// 0 up to n - 1.
	public static int Random( int n )
	{
		return m_random.Next( n );
	}

	// min up to max, both included.
	public static int Random( int min, int max )
	{
		return m_random.Next( min, max + 1 );
	}

	public static float Random( float min, float max )
	{
		return min + (float)m_random.NextDouble() * ( max - min );
	}

	/// <summary>
	/// Wraps text into lines no wider than maxWidth and adds them to the lists: the line, its word
	/// count, its size (x, y: its place in its page, lines centred; width, height: measured) and its
	/// page's size (x width, y height). An empty line of the text parts pages and is added as an
	/// empty line of size 0. A word wider than a line is cut between characters.
	/// </summary>
	public static void WrapText( List<string> lines, List<int> wordCounts, List<Rectangle> sizes, List<Point> positions, string text, FontType font, int maxWidth )
	{
		string[] rows = text.Replace( "\r", string.Empty ).Split( '\n' );
		int pageStart = lines.Count;
		for( int r = 0; r < rows.Length; r ++ )
		{
			string[] words = rows[r].Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
			if( words.Length == 0 )
			{
				PlacePage( sizes, positions, pageStart );
				lines.Add( string.Empty );
				wordCounts.Add( 0 );
				sizes.Add( new Rectangle( 0, 0, 0, 0 ) );
				positions.Add( new Point( 0, 0 ) );
				pageStart = lines.Count;
				continue;
			}
			string line = string.Empty;
			int count = 0;
			for( int w = 0; w < words.Length; w ++ )
			{
				if( count > 0 )
				{
					string longer = line + " " + words[w];
					if( font.MeasureText( longer ).x <= maxWidth )
					{
						line = longer;
						count ++;
						continue;
					}
					AddLine( lines, wordCounts, sizes, positions, font, line, count );
				}
				string rest = words[w];
				while( rest.Length > 1 && font.MeasureText( rest ).x > maxWidth )
				{
					int n = 1;
					while( n < rest.Length && font.MeasureText( rest.Substring( 0, n + 1 ) ).x <= maxWidth )
						n ++;
					AddLine( lines, wordCounts, sizes, positions, font, rest.Substring( 0, n ), 1 );
					rest = rest.Substring( n );
				}
				line = rest;
				count = 1;
			}
			AddLine( lines, wordCounts, sizes, positions, font, line, count );
		}
		PlacePage( sizes, positions, pageStart );
	}

	private static void AddLine( List<string> lines, List<int> wordCounts, List<Rectangle> sizes, List<Point> positions, FontType font, string line, int count )
	{
		Point size = font.MeasureText( line );
		lines.Add( line );
		wordCounts.Add( count );
		sizes.Add( new Rectangle( 0, 0, size.x, size.y ) );
		positions.Add( new Point( 0, 0 ) );
	}

	// Gives the lines from start on their place in their page and the page's size.
	private static void PlacePage( List<Rectangle> sizes, List<Point> positions, int start )
	{
		int width = 0;
		int height = 0;
		for( int i = start; i < sizes.Count; i ++ )
		{
			if( sizes[i].width > width )
				width = sizes[i].width;
			height += sizes[i].height;
		}
		int y = 0;
		for( int i = start; i < sizes.Count; i ++ )
		{
			Rectangle size = sizes[i];
			size.x = ( width - size.width ) / 2;
			size.y = y;
			y += size.height;
			sizes[i] = size;
			positions[i] = new Point( width, height );
		}
	}

	// A colour written "RRGGBB" in hexadecimal, with or without a leading '#'; empty text gives r, g, b.
	public static Color ParseColor( string text, int r, int g, int b )
	{
		if( text == string.Empty )
			return new Color( r / 255f, g / 255f, b / 255f );
		string hex = text.TrimStart( '#' );
		int red = Convert.ToInt32( hex.Substring( 0, 2 ), 16 );
		int green = Convert.ToInt32( hex.Substring( 2, 2 ), 16 );
		int blue = Convert.ToInt32( hex.Substring( 4, 2 ), 16 );
		return new Color( red / 255f, green / 255f, blue / 255f );
	}

	// A new frame to draw into (released by ReleaseFrameTexture).
	public static RenderTexture GetFrameTexture( )
	{
		return RenderTexture.GetTemporary( Screen.width, Screen.height, 24 );
	}

	public static void ReleaseFrameTexture( RenderTexture texture )
	{
		RenderTexture.ReleaseTemporary( texture );
	}

	// Draw on the screen.
	public static void DrawToScreen( )
	{
		RenderTexture.active = null;
	}

	// Clears the frame to black.
	public static void ClearFrame( )
	{
		FillMaterial.color = Color.black;
		Device.DrawFull( FillMaterial );
	}

	// Draw into texture; returns the texture drawn into before.
	public static RenderTexture SetRenderTarget( RenderTexture texture )
	{
		RenderTexture before = RenderTexture.active;
		RenderTexture.active = texture;
		return before;
	}

	// The game's render target.
	public static RenderTexture CreateRenderTarget( )
	{
		return new RenderTexture( Screen.width, Screen.height, 24 );
	}

	public static void Destroy( UnityEngine.Object obj )
	{
		UnityEngine.Object.Destroy( obj );
	}

	public static void Log( string text )
	{
		Debug.Log( text );
	}

	public static bool SaveExists( int index )
	{
		return FileExists( SaveFolder + "game" + index.ToString() + ".sav" );
	}

	// The system language in two letters (ISO 639-1, as the game names its languages: "en", "fr"...);
	// an unknown one gives an empty name.
	public static string GetSystemLanguage( )
	{
		switch( Application.systemLanguage )
		{
		case SystemLanguage.Afrikaans: return "af";
		case SystemLanguage.Arabic: return "ar";
		case SystemLanguage.Basque: return "eu";
		case SystemLanguage.Belarusian: return "be";
		case SystemLanguage.Bulgarian: return "bg";
		case SystemLanguage.Catalan: return "ca";
		case SystemLanguage.Chinese: return "zh";
		case SystemLanguage.ChineseSimplified: return "zh";
		case SystemLanguage.ChineseTraditional: return "zh";
		case SystemLanguage.Czech: return "cs";
		case SystemLanguage.Danish: return "da";
		case SystemLanguage.Dutch: return "nl";
		case SystemLanguage.English: return "en";
		case SystemLanguage.Estonian: return "et";
		case SystemLanguage.Faroese: return "fo";
		case SystemLanguage.Finnish: return "fi";
		case SystemLanguage.French: return "fr";
		case SystemLanguage.German: return "de";
		case SystemLanguage.Greek: return "el";
		case SystemLanguage.Hebrew: return "he";
		case SystemLanguage.Hungarian: return "hu";
		case SystemLanguage.Icelandic: return "is";
		case SystemLanguage.Indonesian: return "id";
		case SystemLanguage.Italian: return "it";
		case SystemLanguage.Japanese: return "ja";
		case SystemLanguage.Korean: return "ko";
		case SystemLanguage.Latvian: return "lv";
		case SystemLanguage.Lithuanian: return "lt";
		case SystemLanguage.Norwegian: return "no";
		case SystemLanguage.Polish: return "pl";
		case SystemLanguage.Portuguese: return "pt";
		case SystemLanguage.Romanian: return "ro";
		case SystemLanguage.Russian: return "ru";
		case SystemLanguage.SerboCroatian: return "sh";
		case SystemLanguage.Slovak: return "sk";
		case SystemLanguage.Slovenian: return "sl";
		case SystemLanguage.Spanish: return "es";
		case SystemLanguage.Swedish: return "sv";
		case SystemLanguage.Thai: return "th";
		case SystemLanguage.Turkish: return "tr";
		case SystemLanguage.Ukrainian: return "uk";
		case SystemLanguage.Vietnamese: return "vi";
		}
		return string.Empty;
	}

	// The built-in font while it exists, else the game's font for the text language.
	public static FontType GetFont( )
	{
		if( BuiltInFont != null )
			return BuiltInFont;
		return Game.GetFont();
	}
}
