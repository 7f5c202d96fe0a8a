/*
 * Builds a test game as plain object trees (scenes, objects, players, dialogs, cinematics,
 * effects, sounds) and serialises them with Write. The data file is written field by field in one
 * fixed order that the reader follows in sequence, so any change to the order or to a field's
 * width breaks loading. Every PNG and frame mask goes into a separate graphics stream, and the
 * data file stores only its offset and length; Graphic stores each Spr instance once. The fields
 * s, gfx and offsets are only valid while Write runs, and every private writer relies on them.
 * MakePng and MakeWav produce minimal blank assets so that tests need no files on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Writes a small game (data file and graphics file) in the layout Game.LoadGameData reads, with G's
/// writers. Texts that hold one value per language (titles, texts, menu terms) separate languages
/// with '^' ('|' stays inside a language: it parts a Term); the last one repeats for the rest.
/// </summary>
public class GameWriter
{
	/// <summary>
	/// Both names are joined to the folder that Write receives.
	/// </summary>
	public const string DataFile = "game.dat";
	public const string GraphicsFile = "graphics.dat";

	public class Spr
	{
		public int W, H;
		public byte[] Png;
		/// <summary>
		/// Every Spr builds its own blank PNG, so two Spr of the same size are still stored twice
		/// unless the same instance is reused.
		/// </summary>
		public Spr( int w = 16, int h = 16 ) { W = w; H = h; Png = MakePng( w, h ); }
	}

	public class Ins
	{
		/// <summary>
		/// T and F are written as shorts and Op as a byte, in that order, by Script.
		/// </summary>
		public int T, F, Op = Plain;
		public string Result = "", Name = "";
		/// <summary>
		/// Six argument lists: S, O, D, P and X set slots 0 to 4, and Cmd puts its values in slot
		/// 5. Script writes each list as a count followed by its strings, so empty lists still take
		/// their count.
		/// </summary>
		public string[][] Args = { new string[0], new string[0], new string[0], new string[0], new string[0], new string[0] };
		public Ins S( params string[] a ) { Args[0] = a; return this; }
		public Ins O( params string[] a ) { Args[1] = a; return this; }
		public Ins D( params string[] a ) { Args[2] = a; return this; }
		public Ins P( params string[] a ) { Args[3] = a; return this; }
		public Ins X( params string[] a ) { Args[4] = a; return this; }
	}

	// A command byte past Instruction.COMMAND's values: Script.Run runs the command by its name.
	public const int Plain = 8;

	public static Ins Cmd( string name, params string[] values )
	{
		Ins i = new Ins { Name = name };
		i.Args[5] = values;
		return i;
	}

	public static Ins Flow( Instruction.COMMAND op, int t, int f, string name = "", params string[] values )
	{
		// Starts from Cmd so that the name and values land in slot 5; only the command byte and
		// T/F change.
		Ins i = Cmd( name, values );
		i.Op = (int)op; i.T = t; i.F = f;
		return i;
	}

	public static Ins Ret( string result )
	{
		// RETURN with T and F both 0, carrying its result string.
		Ins i = Flow( Instruction.COMMAND.RETURN, 0, 0 );
		i.Result = result;
		return i;
	}

	public class Ev
	{
		public int Type;
		public string A = "", B = "";
		public List<Ins> Script = new List<Ins>();
	}

	public static Ev Event( int type, string a, string b, params Ins[] script )
	{
		// Copies the params array into a new list, so callers can still add to Script afterwards.
		return new Ev { Type = type, A = a, B = b, Script = new List<Ins>( script ) };
	}

	public class State { public string Name; public List<Ins> Enter = new List<Ins>(), Exit = new List<Ins>(); }
	public class Goal { public string Name; public List<State> States = new List<State>(); }

	public static Goal MakeGoal( string name, params string[] states )
	{
		Goal g = new Goal { Name = name };
		foreach( string s in states )
			g.States.Add( new State { Name = s } );
		return g;
	}

	public class Bg
	{
		/// <summary>
		/// Cols and Rows default to 1, which makes Background write one page the size of the whole
		/// background.
		/// </summary>
		public int W, H, Cols = 1, Rows = 1;
		public Spr[] Pages;
		public Bg( int w, int h ) { W = w; H = h; }
	}

	/// <summary>
	/// Back is null by default, and Background writes only a false flag for it.
	/// </summary>
	public class Layer { public Bg Back; public bool On; public string Fx = ""; public int Speed = 100; }
	public class Spot { public string Name = ""; public int X, Y, Speed, WaitMs; }
	public class Act { public string A = "", B = "", Anim = ""; public int N, Dir; }

	public class Cell
	{
		public string Name, Area = "", Anim = "", Edges = "1111";
		public int Col, Row, SpeedX = 100, SpeedY = 100;
		public bool Extra, Walk = true;
		public List<int> Bridges = new List<int>();
		/// <summary>
		/// Five actions each cell; WriteSheet writes B only for the last two (indices 3 and 4).
		/// </summary>
		public Act[] Acts = { new Act(), new Act(), new Act(), new Act(), new Act() };
	}

	public class Sheet
	{
		public List<Cell> Cells = new List<Cell>();

		// One string a row, one char a cell: '.' walkable, '#' blocked, ' ' no cell; names "col_row".
		public static Sheet Grid( params string[] rows )
		{
			// For example, rows ".#" and " ." give cell 0_0 walkable, 1_0 blocked and 1_1
			// walkable, with no cell at column 0, row 1.
			Sheet s = new Sheet();
			for( int r = 0; r < rows.Length; r ++ )
				for( int c = 0; c < rows[r].Length; c ++ )
					if( rows[r][c] != ' ' )
						s.Cells.Add( new Cell { Name = c + "_" + r, Col = c, Row = r, Walk = rows[r][c] == '.' } );
			return s;
		}
	}

	public class Place
	{
		public string Obj;
		public int X, Y, SpeedX, SpeedY, DepthOffset;
		public bool FixedDepth, Alpha, ScreenFixed;
		/// <summary>
		/// Eight entries each when not null; WriteScene writes null entries as empty paths or empty
		/// sheets.
		/// </summary>
		public List<Spot>[] Paths;
		public Sheet[] Sheets;
		public List<int[]> Scales = new List<int[]>(), SecondScales = new List<int[]>();
	}

	public class Label { public string Name, Title = ""; public int X, Y, W, H; public bool Tag, SecondFlag; }
	public class Door { public string Name, Title = ""; public int X, Y, W, H; }

	public class Scene
	{
		public string Name, PostFx = "", BackFx = "", Music = "";
		public bool Excluded;
		public int W, H, Cols, Rows;
		public Bg Back;
		/// <summary>
		/// There are always two far layers and four masks, and each is written whether or not it is
		/// used.
		/// </summary>
		public Layer[] Far = { new Layer(), new Layer() };
		public Layer[] Masks = { new Layer(), new Layer(), new Layer(), new Layer() };
		public List<Place> Objects = new List<Place>();
		public List<Label> Labels = new List<Label>();
		public List<Door> Doors = new List<Door>();
		public List<Ev> Events = new List<Ev>();
		public List<Goal> Goals = new List<Goal>();
	}

	public class Frame
	{
		public int[] Rect = { 0, 0, 16, 16 };
		/// <summary>
		/// SameAnim 0xFF means the frame is not a copy; any other value makes WriteObj write
		/// SameDir and SameFrame instead of mask data.
		/// </summary>
		public int SameAnim = 0xFF, SameDir, SameFrame;
		public byte[] Mask;
		public List<int[]> Subs = new List<int[]>();
		/// <summary>
		/// Sprite is an index into Obj.Sprites. Same of -1 makes the final frame table write Src
		/// (whole sprite if null) and Rotated.
		/// </summary>
		public int Sprite, Same = -1;
		public int[] Src;
		public bool Rotated, Flipped;
	}

	public class Anim
	{
		public string Name;
		public int FrameRate, Profile, DefDir;
		public int[] Playback = new int[5];
		public List<Frame>[] Dirs = new List<Frame>[8];
		/// <summary>
		/// All eight directions start as empty lists, so Add and WriteObj never meet a null
		/// direction.
		/// </summary>
		public Anim() { for( int i = 0; i < 8; i ++ ) Dirs[i] = new List<Frame>(); }
		public Anim Add( int dir, params Frame[] frames ) { Dirs[dir].AddRange( frames ); return this; }
	}

	/// <summary>
	/// Arg is written only for the SCN and FLY groups.
	/// </summary>
	public class SprUse { public Spr Spr; public PACKGROUP Group = PACKGROUP.NONE; public string Arg = ""; }

	public class Obj
	{
		public string Name, Lib = "", Color = "", Title = "";
		public int[] Box = new int[4];
		public bool UnusedFlag1, UnusedFlag2, Trail, TurnsBeforeWalking;
		/// <summary>
		/// The trail fields are written only when Trail is true, and TurnStepDuration only when
		/// TurnsBeforeWalking is true.
		/// </summary>
		public int SpeedX = 16, SpeedY = 16, TrailInterval = 20, TrailLength = 8, TurnStepDuration = 10;
		public Spr Icon, Icon2;
		public List<string[]> Subs = new List<string[]>();
		public List<Anim> Anims = new List<Anim>();
		public List<SprUse> Sprites = new List<SprUse>();
		public List<Ev> Events = new List<Ev>();
		public Anim Anim( string name )
		{
			// Find-or-create by name, so repeated Pose calls with the same name add frames to one
			// animation.
			Anim a = Anims.Find( x => x.Name == name );
			if( a == null )
				Anims.Add( a = new Anim { Name = name } );
			return a;
		}
		// One frame in direction dir of animation anim, showing the whole of sprite sp.
		public Obj Pose( string anim, int dir, Spr sp )
		{
			// Reuses the SprUse index when the same Spr instance was posed before; the new frame
			// refers to the sprite by that index.
			int i = Sprites.FindIndex( u => u.Spr == sp );
			if( i == -1 )
			{
				i = Sprites.Count;
				Sprites.Add( new SprUse { Spr = sp } );
			}
			Anim( anim ).Add( dir, new Frame { Rect = new[] { 0, 0, sp.W, sp.H }, Sprite = i } );
			return this;
		}
	}

	public class Player
	{
		public string Name;
		public bool ScrollingEnabled = true, UnusedFlag = true, UsesRouter;
		public Spr Icon;
		public List<Ev> Events = new List<Ev>();
	}

	public class Sentence
	{
		public int Id, SubChoice, OnShow, OnSuccess, Direction;
		public bool IsChoice, ShownAtStart, EndsDialog, UnusedFlag, DoNotSay, NeverHide, IsLocked, KeepDirection, KeepTalkAnim, RandomParagraph, SayOnce;
		public List<int> IdsToHide = new List<int>();
		public string SpeakerName = "", FaceTargetName = "", TalkAnim = "", UnusedString = "", Text = "";
		public List<Ins> Script = new List<Ins>();
		/// <summary>
		/// One list of voice names per language index; a null array or null entry is written as a
		/// count of 0.
		/// </summary>
		public List<string>[] Voices;
		public List<Sentence> Children = new List<Sentence>();
		public Sentence Add( params Sentence[] s ) { Children.AddRange( s ); return this; }
	}

	public class Dialog
	{
		public string Name;
		public List<Sentence> Sentences = new List<Sentence>();
		/// <summary>
		/// The count is written as a byte, each id as a short.
		/// </summary>
		public List<int> OpeningIds = new List<int>();
		public List<Ins> OnStart = new List<Ins>(), OnEnd = new List<Ins>();
	}

	public class Cinematic
	{
		public string Name, VideoFiles = "", SoundFiles = "";
		public int DurationMs;
		public bool Skippable;
		public List<int[]> Subs = new List<int[]>();
		public List<string> SubTexts = new List<string>();
		public Cinematic Sub( int lang, int startMs, int endMs, string text )
		{
			// lang is a language index; WriteEntries writes each subtitle only inside the loop
			// step for that language.
			Subs.Add( new[] { lang, startMs, endMs } );
			SubTexts.Add( text );
			return this;
		}
	}

	public class Effect { public string Name, Filter = "", Color = ""; public SHADER Shader; public int Percent = 100; }
	public class Box { public int Id; public bool Destiny, Silent; public List<int> WaitsOn = new List<int>(); public List<Ins> Script = new List<Ins>(); }

	public class Font
	{
		/// <summary>
		/// Dim is the side of the square texture; each glyph cell is 8 by 12.
		/// </summary>
		public int Dim = 128, RowHeight = 12, SpaceWidth = 4;
		public string Chars;
		public List<int> Extra = new List<int>();
		public List<int[]> Glyphs = new List<int[]>();
		public Spr Texture;
		public Font()
		{
			StringBuilder b = new StringBuilder();
			// This gives the 94 printable ASCII characters from '!' to '~'.
			for( char c = '!'; c <= '~'; c ++ )
				b.Append( c );
			Chars = b.ToString();
			for( int i = 0; i < Chars.Length; i ++ )
				Glyphs.Add( new[] { i % 16 * 8, i / 16 * 12, 8, 12 } );
			Texture = new Spr( Dim, Dim );
		}
	}

	public class Preset { public int Value; public Spr A, B; public byte[] Save; }
	/// <summary>
	/// Each sound defaults to a 100-sample silent WAV.
	/// </summary>
	public class Sound { public string Name; public byte[] Data = MakeWav( 100 ); }

	/// <summary>
	/// A Version of 0 makes WriteData skip the minor and patch bytes.
	/// </summary>
	public int Magic = 1, Version, VersionMinor, VersionPatch, SaveId, Ratio;
	public string Skipped = "", GameName = "Test", Language = "", HeaderTail = "", UnusedOptionText = "";
	public bool SaveFlag, UnusedHeaderFlag, LangIsSystem, Shuffle, UnusedOptionFlag1, UnusedOptionFlag2, CornerSlotOnLeft, InventoryIconVisibleAtStart, CommandTextHidden, SkipIconVisible, UnusedOptionFlag3, HeaderTailFlag;
	public bool[] Debug = new bool[4];
	public int StraightAlpha, DevMode;
	public List<string> Languages = new List<string> { "english" };
	/// <summary>
	/// Parallel to Languages: WriteData reads Alphabets[i] for each language, so both lists need
	/// the same count.
	/// </summary>
	public List<Localization.ALPHABET> Alphabets = new List<Localization.ALPHABET> { Localization.ALPHABET.LATIN };
	public string[] Terms = new string[37];
	/// <summary>
	/// For each language, WriteData writes only the non-empty parts and then an empty string, which
	/// ends that language's list.
	/// </summary>
	public List<string> MenuTerms = new List<string> { "Resume", "New game", "Continue", "Save", "Options", "Quit", "Back", "Text",
		"Audio", "Subtitles", "Sound", "Voice", "Song", "Font", "Icon", "Quality", "Resolution" };
	public int ScreenW = 320, ScreenH = 200;
	public Font Latin = new Font(), Cyrillic = new Font();
	public Dictionary<string, Font> Cjk = new Dictionary<string, Font>();
	public string[] Colors = { "", "", "", "", "", "" };
	public List<Preset> Presets = new List<Preset>();
	public List<Box> Boxes = new List<Box>();
	public List<Effect> Effects = new List<Effect>();
	public List<Obj> Objects = new List<Obj>();
	public List<Player> Players = new List<Player>();
	public List<Scene> Scenes = new List<Scene>();
	public List<Dialog> Dialogs = new List<Dialog>();
	public List<Cinematic> Cinematics = new List<Cinematic>();
	public Spr[] Start = new Spr[2];
	public int[] StartByte = new int[2];
	/// <summary>
	/// The constructor fills 15 keys, but WriteData writes 18 in a fixed order; keys that are
	/// missing are written as absent sprites.
	/// </summary>
	public Dictionary<string, Spr> Ui = new Dictionary<string, Spr>();
	public List<Sound> Sounds = new List<Sound>();

	public GameWriter()
	{
		for( int i = 0; i < 37; i ++ )
			Terms[i] = "Term" + ( i + 1 ).ToString( "00" );
		foreach( string k in new[] { "menuBackground", "menuHighlight", "cursor", "cursorOver", "cursorDoor", "cursorInactive",
			"itemSlot", "partySlot", "menuSlot", "leftArrow", "leftArrowOff", "rightArrow", "rightArrowOff", "inventoryIcon", "skipIcon" } )
			Ui[k] = new Spr();
	}

	public Scene AddScene( string name, int w = 320, int h = 192 )
	{
		// Cols and Rows round up to 16-pixel cells: 320 by 192 gives 20 by 12. The background is
		// one 320 by 192 page.
		Scene s = new Scene { Name = name, W = w, H = h, Cols = ( w + 15 ) / 16, Rows = ( h + 15 ) / 16, Back = new Bg( w, h ) };
		Scenes.Add( s );
		return s;
	}

	public Obj AddObj( string name, int speedX = 16, int speedY = 16 )
	{
		Obj o = new Obj { Name = name, SpeedX = speedX, SpeedY = speedY };
		Objects.Add( o );
		return o;
	}

	public Place Put( Scene scene, string obj, int x, int y )
	{
		Place p = new Place { Obj = obj, X = x, Y = y };
		scene.Objects.Add( p );
		return p;
	}

	/// <summary>
	/// Set up by Write and used by every private writer; calling the writers outside Write has no
	/// stream to write to.
	/// </summary>
	Stream s;
	MemoryStream gfx;
	Dictionary<Spr, int> offsets = new Dictionary<Spr, int>();

	public void Write( string folder )
	{
		Directory.CreateDirectory( folder );
		gfx = new MemoryStream();
		// Four zero bytes come first, so every stored graphic or mask starts at offset 4 or later
		// and never at 0.
		gfx.Write( new byte[4], 0, 4 );
		offsets.Clear();
		// The data file is written and closed first; gfx is complete only after WriteData, so the
		// graphics file is saved last.
		using( s = new FileStream( Path.Combine( folder, DataFile ), FileMode.Create ) )
			WriteData();
		File.WriteAllBytes( Path.Combine( folder, GraphicsFile ), gfx.ToArray() );
	}

	void WriteData()
	{
		G.WriteInt( s, Magic );
		G.WriteString( s, Skipped );
		G.WriteString( s, GameName );
		G.WriteBool( s, SaveFlag );
		G.WriteInt( s, SaveId );
		G.WriteByte( s, StraightAlpha );
		G.WriteByte( s, DevMode );
		G.WriteShort( s, Version );
		if( Version != 0 )
		{
			G.WriteByte( s, VersionMinor );
			G.WriteByte( s, VersionPatch );
		}
		G.WriteBool( s, UnusedHeaderFlag );
		foreach( bool b in Debug )
			G.WriteBool( s, b );
		// An empty Language falls back to the first language's name.
		G.WriteString( s, Language == "" ? Languages[0] : Language );
		G.WriteBool( s, LangIsSystem );
		G.WriteByte( s, Languages.Count );
		for( int i = 0; i < Languages.Count; i ++ )
		{
			G.WriteString( s, Languages[i] );
			G.WriteByte( s, (int)Alphabets[i] );
		}
		foreach( string t in Terms )
			Term( t );
		for( int l = 0; l < Languages.Count; l ++ )
		{
			foreach( string t in MenuTerms )
				if( Part( t, l ) != "" )
					G.WriteString( s, Part( t, l ) );
			G.WriteString( s, "" );
		}
		G.WriteShort( s, ScreenW );
		G.WriteShort( s, ScreenH );
		G.WriteByte( s, Ratio );
		WriteFont( Latin );
		WriteFont( Cyrillic );
		foreach( string c in Colors )
			G.WriteString( s, c );
		foreach( bool b in new[] { Shuffle, UnusedOptionFlag1 } )
			G.WriteBool( s, b );
		G.WriteString( s, UnusedOptionText );
		foreach( bool b in new[] { UnusedOptionFlag2, CornerSlotOnLeft, InventoryIconVisibleAtStart, CommandTextHidden, SkipIconVisible, UnusedOptionFlag3 } )
			G.WriteBool( s, b );
		G.WriteByte( s, Presets.Count );
		foreach( Preset p in Presets )
		{
			G.WriteInt( s, p.Value );
			Sprite( p.A );
			Sprite( p.B );
			// A null Save is written as length 0 with no bytes following it.
			G.WriteInt( s, p.Save == null ? 0 : p.Save.Length );
			if( p.Save != null )
				s.Write( p.Save, 0, p.Save.Length );
		}
		G.WriteBool( s, HeaderTailFlag );
		G.WriteString( s, HeaderTail );
		WriteScenario();
		WriteEntries();
		foreach( KeyValuePair<string, Font> f in Cjk )
		{
			G.WriteString( s, f.Key );
			WriteFont( f.Value );
		}
		// An empty name ends the list of CJK fonts.
		G.WriteString( s, "" );
		for( int i = 0; i < 2; i ++ )
		{
			Sprite( Start[i] );
			G.WriteByte( s, StartByte[i] );
		}
		// 18 fixed slots; the reader matches them by position, so this order must not change.
		foreach( string k in new[] { "unused", "menuBackground", "menuHighlight", "cursor", "cursorOver", "cursorDoor", "cursorInactive",
			"inventoryBar", "itemSlot", "partySlot", "menuSlot", "leftArrow", "leftArrowOff", "rightArrow", "rightArrowOff", "inventoryIcon", "skipIcon", "walkMark" } )
			Sprite( Ui.ContainsKey( k ) ? Ui[k] : null );
		G.WriteShort( s, Sounds.Count );
		foreach( Sound so in Sounds )
		{
			G.WriteString( s, so.Name );
			// Each sound is its name, a byte length, then the raw bytes.
			G.WriteInt( s, so.Data.Length );
			s.Write( so.Data, 0, so.Data.Length );
		}
	}

	void WriteScenario()
	{
		G.WriteShort( s, Boxes.Count );
		foreach( Box b in Boxes )
		{
			G.WriteInt( s, b.Id );
			// Destiny is written as a byte, but Silent as a bool.
			G.WriteByte( s, b.Destiny ? 1 : 0 );
			G.WriteBool( s, b.Silent );
			G.WriteShort( s, b.WaitsOn.Count );
			foreach( int w in b.WaitsOn )
				G.WriteInt( s, w );
			Script( b.Script );
		}
	}

	void WriteEffect( Effect e )
	{
		G.WriteByte( s, (int)e.Shader );
		G.WriteString( s, e.Filter );
		G.WriteString( s, e.Color );
		G.WriteShort( s, e.Percent );
	}

	void WriteEntries()
	{
		// All six counts come before any entry, in this fixed order.
		foreach( int n in new[] { Scenes.Count, Objects.Count, Dialogs.Count, Cinematics.Count, Players.Count, Effects.Count } )
			G.WriteShort( s, n );
		// Effects, objects and players come first: scenes look them up while being read.
		foreach( Effect e in Effects ) { G.WriteString( s, e.Name ); WriteEffect( e ); }
		foreach( Obj o in Objects ) { G.WriteString( s, o.Name ); WriteObj( o ); }
		foreach( Player p in Players )
		{
			G.WriteString( s, p.Name );
			G.WriteBool( s, p.ScrollingEnabled );
			G.WriteBool( s, p.UnusedFlag );
			G.WriteBool( s, p.UsesRouter );
			Sprite( p.Icon );
			Events( p.Events );
		}
		foreach( Scene sc in Scenes ) { G.WriteString( s, sc.Name ); WriteScene( sc ); }
		foreach( Dialog d in Dialogs )
		{
			G.WriteString( s, d.Name );
			G.WriteShort( s, d.Sentences.Count );
			foreach( Sentence se in d.Sentences )
				WriteSentence( se );
			G.WriteByte( s, d.OpeningIds.Count );
			foreach( int v in d.OpeningIds )
				G.WriteShort( s, v );
			Script( d.OnStart );
			Script( d.OnEnd );
		}
		foreach( Cinematic c in Cinematics )
		{
			G.WriteString( s, c.Name );
			G.WriteShort( s, c.DurationMs );
			for( int l = 0; l < Languages.Count; l ++ )
				G.WriteString( s, Part( c.VideoFiles, l ) );
			for( int l = 0; l < Languages.Count; l ++ )
				G.WriteString( s, Part( c.SoundFiles, l ) );
			for( int l = 0; l < Languages.Count; l ++ )
			{
				for( int i = 0; i < c.Subs.Count; i ++ )
					if( c.Subs[i][0] == l )
					{
						// Each start is written plus 1 so that a real entry is never 0, because
						// the 0 written after each language ends its list. For example, Sub(0, 0,
						// 1500, "hi") writes 1, 1500, "hi" and then 0.
						G.WriteInt( s, c.Subs[i][1] + 1 );
						G.WriteInt( s, c.Subs[i][2] );
						G.WriteString( s, c.SubTexts[i] );
					}
				G.WriteInt( s, 0 );
			}
			G.WriteBool( s, c.Skippable );
		}
		// An empty string ends the entries section.
		G.WriteString( s, "" );
	}

	void WriteScene( Scene sc )
	{
		// Written as an "included" flag, the inverse of Excluded.
		G.WriteBool( s, !sc.Excluded );
		G.WriteString( s, sc.PostFx );
		G.WriteShort( s, sc.W );
		G.WriteShort( s, sc.H );
		G.WriteShort( s, sc.Cols );
		G.WriteShort( s, sc.Rows );
		Background( sc.Back );
		G.WriteString( s, sc.BackFx );
		foreach( Layer l in sc.Far )
			WriteLayer( l );
		foreach( Layer l in sc.Masks )
			WriteLayer( l );
		G.WriteString( s, sc.Music );
		G.WriteShort( s, sc.Objects.Count );
		foreach( Place p in sc.Objects )
		{
			G.WriteString( s, p.Obj );
			foreach( int v in new[] { p.X, p.Y, p.SpeedX, p.SpeedY, p.DepthOffset } )
				G.WriteShort( s, v );
			foreach( bool b in new[] { p.FixedDepth, p.Alpha, p.ScreenFixed, p.Paths != null } )
				G.WriteBool( s, b );
			if( p.Paths != null )
				for( int j = 0; j < 8; j ++ )
				{
					// Directions without a path are written as an empty path with count 0.
					List<Spot> path = p.Paths[j] ?? new List<Spot>();
					G.WriteShort( s, path.Count );
					foreach( Spot sp in path )
					{
						G.WriteString( s, sp.Name );
						foreach( int v in new[] { sp.X, sp.Y, sp.Speed, sp.WaitMs } )
							G.WriteShort( s, v );
					}
				}
			G.WriteBool( s, p.Sheets != null );
			if( p.Sheets != null )
				for( int j = 0; j < 8; j ++ )
					WriteSheet( p.Sheets[j] );
			// Each scale list is a byte count followed by pairs of shorts.
			foreach( List<int[]> list in new[] { p.Scales, p.SecondScales } )
			{
				G.WriteByte( s, list.Count );
				foreach( int[] v in list )
				{
					G.WriteShort( s, v[0] );
					G.WriteShort( s, v[1] );
				}
			}
		}
		G.WriteShort( s, sc.Labels.Count );
		foreach( Label l in sc.Labels )
		{
			Rect( l.Name, l.X, l.Y, l.W, l.H, l.Title );
			G.WriteByte( s, l.Tag ? 1 : 0 );
			G.WriteByte( s, l.SecondFlag ? 1 : 0 );
		}
		G.WriteShort( s, sc.Doors.Count );
		foreach( Door d in sc.Doors )
			Rect( d.Name, d.X, d.Y, d.W, d.H, d.Title );
		Events( sc.Events );
		G.WriteShort( s, sc.Goals.Count );
		foreach( Goal g in sc.Goals )
		{
			G.WriteString( s, g.Name );
			G.WriteShort( s, g.States.Count );
			foreach( State st in g.States )
			{
				G.WriteString( s, st.Name );
				Script( st.Enter );
				Script( st.Exit );
			}
		}
	}

	/// <summary>
	/// Shared by labels and doors: name, x, y, w, h, then the title once per language.
	/// </summary>
	void Rect( string name, int x, int y, int w, int h, string title )
	{
		G.WriteString( s, name );
		foreach( int v in new[] { x, y, w, h } )
			G.WriteShort( s, v );
		Term( title );
	}

	void WriteLayer( Layer l )
	{
		Background( l.Back );
		G.WriteBool( s, l.On );
		G.WriteString( s, l.Fx );
		G.WriteShort( s, l.Speed );
	}

	void WriteSheet( Sheet sh )
	{
		// A null or empty sheet is a single 0 and has no extra-cell count after it.
		if( sh == null || sh.Cells.Count == 0 )
		{
			G.WriteShort( s, 0 );
			return;
		}
		G.WriteShort( s, sh.Cells.Count );
		// The number of Extra cells comes right after the total cell count.
		G.WriteShort( s, sh.Cells.FindAll( c => c.Extra ).Count );
		foreach( Cell c in sh.Cells )
		{
			G.WriteString( s, c.Name );
			G.WriteShort( s, c.Col );
			G.WriteShort( s, c.Row );
			G.WriteByte( s, c.Extra ? 1 : 0 );
			G.WriteByte( s, c.Walk ? 1 : 0 );
			G.WriteString( s, c.Area );
			G.WriteShort( s, c.SpeedX );
			G.WriteShort( s, c.SpeedY );
			G.WriteByte( s, c.Bridges.Count );
			foreach( int b in c.Bridges )
				G.WriteShort( s, b );
			G.WriteString( s, c.Anim );
			G.WriteString( s, c.Edges );
			for( int k = 0; k < 5; k ++ )
			{
				G.WriteString( s, c.Acts[k].A );
				if( k >= 3 )
					G.WriteString( s, c.Acts[k].B );
				G.WriteInt( s, c.Acts[k].N );
				G.WriteString( s, c.Acts[k].Anim );
				G.WriteByte( s, c.Acts[k].Dir );
			}
		}
	}

	void WriteObj( Obj o )
	{
		G.WriteString( s, o.Lib );
		foreach( int v in o.Box )
			G.WriteShort( s, v );
		G.WriteString( s, o.Color );
		Term( o.Title );
		G.WriteBool( s, o.UnusedFlag1 );
		G.WriteBool( s, o.UnusedFlag2 );
		G.WriteShort( s, o.SpeedX );
		G.WriteShort( s, o.SpeedY );
		G.WriteBool( s, o.Trail );
		if( o.Trail )
		{
			G.WriteShort( s, o.TrailInterval );
			G.WriteByte( s, o.TrailLength );
		}
		G.WriteBool( s, o.TurnsBeforeWalking );
		if( o.TurnsBeforeWalking )
			G.WriteByte( s, o.TurnStepDuration );
		Sprite( o.Icon );
		Sprite( o.Icon2 );
		G.WriteByte( s, o.Subs.Count );
		foreach( string[] sub in o.Subs )
		{
			G.WriteString( s, sub[0] );
			Term( sub.Length > 1 ? sub[1] : "" );
		}
		// Collects every frame in the order it is written; its position in this list is the id
		// written in the frame table at the end.
		List<Frame> frames = new List<Frame>();
		G.WriteShort( s, o.Anims.Count );
		foreach( Anim a in o.Anims )
		{
			G.WriteString( s, a.Name );
			G.WriteByte( s, a.FrameRate );
			foreach( int v in a.Playback )
				G.WriteShort( s, v );
			G.WriteByte( s, a.Profile );
			for( int j = 0; j < 8; j ++ )
			{
				// Directions 0 and 1 are swapped on write: file slot 0 holds Dirs[1] and slot 1
				// holds Dirs[0]; slots 2 to 7 are written as they are.
				List<Frame> dir = a.Dirs[j == 0 ? 1 : j == 1 ? 0 : j];
				G.WriteShort( s, dir.Count );
				foreach( Frame f in dir )
				{
					foreach( int v in f.Rect )
						G.WriteShort( s, v );
					G.WriteByte( s, f.SameAnim );
					// There are three cases: a copy writes its direction, frame and a zero int; a
					// frame without a mask writes offset 0 and length 0; a frame with a mask
					// appends it to gfx and writes its offset and length.
					if( f.SameAnim != 0xFF )
					{
						G.WriteByte( s, f.SameDir );
						G.WriteShort( s, f.SameFrame );
						G.WriteInt( s, 0 );
					}
					else if( f.Mask == null )
					{
						G.WriteInt( s, 0 );
						G.WriteInt( s, 0 );
					}
					else
					{
						G.WriteInt( s, (int)gfx.Position );
						G.WriteInt( s, f.Mask.Length );
						gfx.Write( f.Mask, 0, f.Mask.Length );
					}
					// One rectangle of four shorts for each of the object's subs; a frame with
					// fewer rectangles gets zeros for the rest.
					for( int k = 0; k < o.Subs.Count; k ++ )
						foreach( int v in k < f.Subs.Count ? f.Subs[k] : new int[4] )
							G.WriteShort( s, v );
					frames.Add( f );
				}
			}
			G.WriteByte( s, a.DefDir );
		}
		G.WriteByte( s, o.Sprites.Count );
		foreach( SprUse u in o.Sprites )
		{
			Sprite( u.Spr );
			G.WriteByte( s, (int)u.Group );
			if( u.Group == PACKGROUP.SCN || u.Group == PACKGROUP.FLY )
				G.WriteString( s, u.Arg );
		}
		for( int i = 0; i < frames.Count; i ++ )
		{
			Frame f = frames[i];
			G.WriteByte( s, f.Sprite );
			G.WriteShort( s, i );
			G.WriteShort( s, f.Same );
			G.WriteBool( s, f.Flipped );
			if( f.Same == -1 )
			{
				// f.Sprite must be a valid index into o.Sprites, as Pose ensures.
				Spr sp = o.Sprites[f.Sprite].Spr;
				foreach( int v in f.Src ?? new[] { 0, 0, sp.W, sp.H } )
					G.WriteShort( s, v );
				G.WriteBool( s, f.Rotated );
			}
		}
		Events( o.Events );
	}

	void WriteSentence( Sentence se )
	{
		G.WriteShort( s, se.Id );
		G.WriteBool( s, se.IsChoice );
		G.WriteBool( s, se.ShownAtStart );
		G.WriteShort( s, se.SubChoice );
		G.WriteByte( s, se.IdsToHide.Count );
		foreach( int v in se.IdsToHide )
			G.WriteShort( s, v );
		G.WriteBool( s, se.EndsDialog );
		G.WriteInt( s, se.OnShow );
		G.WriteInt( s, se.OnSuccess );
		G.WriteBool( s, se.UnusedFlag );
		G.WriteString( s, se.SpeakerName );
		foreach( bool b in new[] { se.DoNotSay, se.NeverHide, se.IsLocked } )
			G.WriteBool( s, b );
		G.WriteByte( s, se.Direction );
		G.WriteString( s, se.FaceTargetName );
		G.WriteBool( s, se.KeepDirection );
		G.WriteString( s, se.TalkAnim );
		G.WriteBool( s, se.KeepTalkAnim );
		G.WriteString( s, se.UnusedString );
		G.WriteBool( s, se.RandomParagraph );
		G.WriteBool( s, se.SayOnce );
		Term( se.Text );
		Script( se.Script );
		for( int l = 0; l < Languages.Count; l ++ )
		{
			// Voices is indexed by language, once per language in Languages.
			List<string> v = se.Voices == null || se.Voices[l] == null ? new List<string>() : se.Voices[l];
			G.WriteByte( s, v.Count );
			foreach( string n in v )
				G.WriteString( s, n );
		}
		G.WriteShort( s, se.Children.Count );
		foreach( Sentence c in se.Children )
			WriteSentence( c );
	}

	void Events( List<Ev> events )
	{
		// Each event is a type byte, the A and B strings, and then its script.
		G.WriteShort( s, events.Count );
		foreach( Ev e in events )
		{
			G.WriteByte( s, e.Type );
			G.WriteString( s, e.A );
			G.WriteString( s, e.B );
			Script( e.Script );
		}
	}

	void Script( List<Ins> script )
	{
		// Each instruction is T, F, the command byte, Result, Name and then all six argument
		// lists.
		G.WriteShort( s, script.Count );
		foreach( Ins i in script )
		{
			G.WriteShort( s, i.T );
			G.WriteShort( s, i.F );
			G.WriteByte( s, i.Op );
			G.WriteString( s, i.Result );
			G.WriteString( s, i.Name );
			foreach( string[] a in i.Args )
			{
				G.WriteShort( s, a.Length );
				foreach( string v in a )
					G.WriteString( s, v );
			}
		}
	}

	string Part( string text, int lang )
	{
		// A null text counts as empty. For example, "Hi^Salut" gives "Hi" for language 0 and
		// "Salut" for languages 1 and 2.
		string[] p = ( text ?? "" ).Split( '^' );
		return p[Math.Min( lang, p.Length - 1 )];
	}

	void Term( string text )
	{
		for( int l = 0; l < Languages.Count; l ++ )
			G.WriteString( s, Part( text, l ) );
	}

	int Graphic( Spr sp )
	{
		int at;
		// Keyed by Spr reference, so a sprite that is used many times is stored once and every use
		// points to the same offset.
		if( offsets.TryGetValue( sp, out at ) == false )
		{
			offsets[sp] = at = (int)gfx.Position;
			gfx.Write( sp.Png, 0, sp.Png.Length );
		}
		return at;
	}

	void Sprite( Spr sp )
	{
		// A presence flag; only when it is true do the offset, length, width and height follow.
		G.WriteBool( s, sp != null );
		if( sp == null )
			return;
		G.WriteInt( s, Graphic( sp ) );
		G.WriteInt( s, sp.Png.Length );
		G.WriteShort( s, sp.W );
		G.WriteShort( s, sp.H );
	}

	void Background( Bg b )
	{
		G.WriteBool( s, b != null );
		if( b == null )
			return;
		foreach( int v in new[] { b.W, b.H, b.Cols, b.Rows } )
			G.WriteShort( s, v );
		// Writes Cols × Rows pages, or one page when Rows is 0. Without Pages, each page is a new
		// blank sprite: 320 by 192 split 2 by 2 gives four 160 by 96 pages, each stored on its
		// own.
		for( int i = 0; i < ( b.Rows == 0 ? 1 : b.Cols * b.Rows ); i ++ )
			Sprite( b.Pages != null ? b.Pages[i] : b.Rows == 0 ? new Spr( b.W, b.H ) : new Spr( b.W / b.Cols, b.H / b.Rows ) );
	}

	void WriteFont( Font f )
	{
		// Unlike Sprite, the texture is written with no presence flag, so every font must have a
		// Texture.
		G.WriteInt( s, Graphic( f.Texture ) );
		G.WriteInt( s, f.Texture.Png.Length );
		G.WriteShort( s, f.Dim );
		G.WriteByte( s, f.RowHeight );
		G.WriteByte( s, f.SpaceWidth );
		G.WriteShort( s, f.Glyphs.Count );
		G.WriteString( s, f.Chars );
		G.WriteShort( s, f.Extra.Count );
		foreach( int c in f.Extra )
			G.WriteShort( s, c );
		foreach( int[] g in f.Glyphs )
			foreach( int v in g )
				G.WriteShort( s, v );
	}

	public static byte[] MakePng( int w, int h )
	{
		MemoryStream raw = new MemoryStream();
		// Each row is a filter byte 0 and then w × 4 zero bytes, which is fully transparent RGBA.
		// leaveOpen keeps raw readable after disposal flushes the zlib data.
		using( ZLibStream z = new ZLibStream( raw, CompressionLevel.Optimal, true ) )
			for( int y = 0; y < h; y ++ )
				z.Write( new byte[1 + w * 4], 0, 1 + w * 4 );
		MemoryStream png = new MemoryStream();
		png.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8 );
		// Bit depth 8 and colour type 6 (RGBA), with no interlacing.
		Chunk( png, "IHDR", Be( w ), Be( h ), new byte[] { 8, 6, 0, 0, 0 } );
		Chunk( png, "IDAT", raw.ToArray() );
		Chunk( png, "IEND" );
		return png.ToArray();
	}

	static byte[] Be( int v )
	{
		// Big-endian order: 300 becomes 0, 0, 1, 44.
		return new[] { (byte)( v >> 24 ), (byte)( v >> 16 ), (byte)( v >> 8 ), (byte)v };
	}

	static void Chunk( Stream png, string type, params byte[][] parts )
	{
		MemoryStream body = new MemoryStream();
		body.Write( Encoding.ASCII.GetBytes( type ), 0, 4 );
		foreach( byte[] p in parts )
			body.Write( p, 0, p.Length );
		byte[] b = body.ToArray();
		// The length counts only the data and excludes the 4-byte type; the CRC below covers both
		// type and data.
		png.Write( Be( b.Length - 4 ), 0, 4 );
		png.Write( b, 0, b.Length );
		uint crc = 0xFFFFFFFF;
		foreach( byte x in b )
		{
			crc ^= x;
			for( int k = 0; k < 8; k ++ )
				crc = ( crc & 1 ) != 0 ? ( crc >> 1 ) ^ 0xEDB88320 : crc >> 1;
		}
		png.Write( Be( (int)~crc ), 0, 4 );
	}

	public static byte[] MakeWav( int samples )
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter b = new BinaryWriter( m );
		b.Write( Encoding.ASCII.GetBytes( "RIFF" ) );
		// The RIFF size is 36 header bytes plus the data, so 100 samples give 136.
		b.Write( 36 + samples );
		b.Write( Encoding.ASCII.GetBytes( "WAVEfmt " ) );
		b.Write( 16 );
		b.Write( (short)1 );
		b.Write( (short)1 );
		// Mono 8-bit PCM at 8000 Hz, so the byte rate is also 8000 and the block align is 1.
		b.Write( 8000 );
		b.Write( 8000 );
		b.Write( (short)1 );
		b.Write( (short)8 );
		b.Write( Encoding.ASCII.GetBytes( "data" ) );
		b.Write( samples );
		for( int i = 0; i < samples; i ++ )
			b.Write( (byte)128 );
		b.Flush();
		return m.ToArray();
	}
}
