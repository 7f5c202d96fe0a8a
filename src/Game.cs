using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Game
{
	public Shader[] _135;
	public RenderTexture _136;
	public List<string> _134 = new List<string>();
	public InputManager _137;
	public bool _138 = true;
	public bool _139 = true;
	public MenuGame _228 = new MenuGame();
	public MenuDialog _229 = new MenuDialog();
	public CinematicPlayer _230 = new CinematicPlayer();

	public QUALITY _240;
	public int _231;
	public int _232;
	public int _233;
	public SUBTITLE _234 = SUBTITLE.FAST;
	public int _235 = 8;
	public int _236 = 8;
	public int _237 = 8;
	public int _238 = 4;
	public int _239 = 2;
	public bool _242;
	public int _241 = -1;
	public int _140;
	public int _141;
	public int _142;
	public int _143;
	public Sprite _144;
	public Sprite _145;
	public Sprite _146;
	public Sprite _147;
	public Sprite _148;
	public Sprite _149;
	public Sprite _150;
	public Sprite _151;
	public Sprite _152;
	public Sprite _153;
	public Sprite _154;
	public Sprite _155;
	public Sprite _156;
	public Sprite _157;
	public Sprite _158;
	public Sprite[] _159 = new Sprite[2];
	public float[] _160 = new float[2];
	public Sprite _161;
	public Sprite _162;
	public Sprite _163;
	public RATIOMODE _164;
	public bool _165;
	public Rectangle _166;
	public string _167;
	public bool _168;
	public int _169;
	public float _170;
	public Rectangle _171;
	public float _172;
	public int _173;
	public int _174;
	public Rectangle[] _175;
	public int _176;
	public Player[] _177 = new Player[0];
	public int _178;
	public int _179;
	public Color _180 = new Color(1f, 1f, 1f);
	public Color _181;
	public Color _182;
	public Color _183;
	public Color _184;
	public Color _185;
	public Texture2D _186;
	public Dictionary<string, int> _187;
	public float _188;
	public bool _189;
	public bool _190;
	public bool _191;
	public bool _192;
	public string[] _193;
	public Localization.ALPHABET[] _194;
	public FontType _195;
	public FontType _196;
	public FontType[] _197;
	public bool _198;
	public bool _199;
	public string _200;
	public bool _201;
	public bool _202;
	public bool _203;
	public bool _204;
	public bool _205;
	public bool _206;
	public int _207;
	public int[] _208;
	public Sprite[] _209;
	public Sprite[] _210;
	public bool _211;
	public Scenario _212;
	public Scene[] _213;
	public Dictionary<string, Scene> _214;
	public Obj[] _215;
	public Dictionary<string, Obj> _216;
	public Dialog[] _217;
	public Dictionary<string,Dialog> _218;
	public Cinematic[] _219;
	public Dictionary<string,Cinematic> _220;
	public Player[] _221;
	public Dictionary<string,Player> _222;
	public Effect[] _223;
	public Dictionary<string,Effect> _224;
	public Dictionary<string,Sound> _225 = new Dictionary<string,Sound> (StringComparer.OrdinalIgnoreCase);
	public Dictionary<string,Variable> _226;
	public List<Sentence> _227;

	public bool _107;
	public int _244 = -1;
	public int _245 = -1;
	public int _246 = -1;
	public List<Taker> _256 = new List<Taker>();
	public string _261 = string.Empty;
	public bool _262;
	public bool _263 = true;
	public bool _264;
	public bool _265;
	public Obj _247;
	public bool _248;
	public bool _249;
	public bool _250;
	public bool _251;
	public bool _252;
	public bool _253;
	public int _254;
	public int _255;
	public string _266 = string.Empty;
	public float _271 = -1f;
	public string _272 = string.Empty;
	public Color _273;
	public List<Sound> _281 = new List<Sound>();
	public int m_optionNewgame;
	public bool _243;
	public int m_fade;
	public float _257;
	public float _258;
	public float _259;
	public float _260;
	public int m_shake;
	public float _267;
	public float _268;
	public float _269;
	public float _270;
	
	public Sound _279;
	public Sound _280;
	public int _274;
	public float _275;
	public float _276;
	public float _277;
	public float _278;
	public Sound _49;
	public Sound _282;

	public Sound _283;
	public Sound _284;
	public bool _285;
	public SubObj _286;
	public string _287 = string.Empty;
	public bool _288;

	public float _24;
	public float _289;

	public Game()
	{
	}

	public void __63( )
	{
		_241 = -1;
		_242 = G.IsDeviceFullScreen;
		_134.Clear();
		if( G.IsMobile() )
		{
			_134.Add( G.DeviceWidth.ToString() + "*" + G.DeviceHeight.ToString() );
			_241 = 0;
			_242 = true;
		}
		else
		{
			Resolution[] res = Screen.resolutions;
			for( int i = 0; i < res.Length; i ++ )
			{
				string v = res[i].width.ToString() + "*" + res[i].height.ToString();
				if( _134.IndexOf( v ) == -1 )
				{
					_134.Add( v );
					if( res[i].width == G.DeviceWidth && res[i].height == G.DeviceHeight )
						_241 = _134.Count - 1;
				}
			}
		}

		_24 = 0;
		_289 = 0;
		
		_230.Init();

		_137 = new InputManager();

		_49 = new Sound( Sound.TYPE.VOICE );

		_279 = new Sound( Sound.TYPE.MUSIC );
		_279._615 = true;
		
		_280 = new Sound( Sound.TYPE.MUSIC );
		_280._615 = true;
		
		_135 = new Shader[8];
		_135[(int)(SHADER.ALPHA_PREMULTIPLIED)] = Shader.Find("AGE/AlphaPre");
		_135[(int)(SHADER.ALPHA_POSTMULTIPLIED)] = Shader.Find("AGE/AlphaPost");
		_135[(int)(SHADER.COLOR_FILTER)] = Shader.Find("AGE/ColorFilter");
		_135[(int)(SHADER.FADE)] = Shader.Find("AGE/Fade");
		_135[(int)(SHADER.GRAYSCALE)] = Shader.Find("AGE/Grayscale");
		_135[(int)(SHADER.OPAQUE)] = Shader.Find("AGE/Opaque");
		_135[(int)(SHADER.TEXT)] = Shader.Find("AGE/Text");
		_135[(int)(SHADER.BLEND_SOFTLIGHT)] = Shader.Find("AGE/BlendSoftLight");
	}

	public void __51( )
	{
		_186 = (Texture2D)Resources.Load( "Textures/ColorFilter", typeof(Texture2D) );

		TextAsset ta = (TextAsset)Resources.Load( "Texts/ColorFilter", typeof(TextAsset) );
		string[] colorNames = ta.text.Split( new string[] { "\r\n" }, StringSplitOptions.None );
		_187 = new Dictionary<string,int>();
		_187.Add( "Grayscale", 0 );
		for( int i = 0; i < colorNames.Length; i ++ )
			_187.Add( colorNames[i], i + 1 );

		__70( );
		__140();

		_136 = G.CreateRenderTarget();

		__129(true);
	}
	
	public void __52( )
	{
		G.Destroy( _186 );
		_186 = null;
	}
	
	public Shader __116( SHADER type )
	{
		return _135[(int)(type)];
	}
	
	public int __117( string name )
	{
		if( name == string.Empty )
			return -1;
		for( int i = 0; i < _193.Length; i ++ )
			if( G.Compare( _193[i], name ) == 0 )
				return i;
		return -1;
	}

	public string __118( ) 
	{
		return _193[_232];
	}

	public string __119( )
	{
		return Localization.LanguageNames._630[G.Game._232];
	}

	public string __120( )
	{
		return _193[_233];
	}

	public string __121( )
	{
		return Localization.LanguageNames._630[G.Game._233];
	}

	public string __122( )
	{
		switch( _234 )
		{
		case SUBTITLE.NONE: return Localization.SubtitlesNone.__482();
		case SUBTITLE.SLOW: return Localization.SubtitlesSlow.__482();
		case SUBTITLE.FAST: return Localization.SubtitlesFast.__482();
		case SUBTITLE.MANUAL: return Localization.SubtitlesManual.__482();
		}
		return string.Empty;
	}

	public string __123( )
	{
		switch( _240 )
		{
		case QUALITY.HIGH: return Localization.QualityHigh.__482();
		case QUALITY.LOW: return Localization.QualityLow.__482();
		}
		return string.Empty;
	}

	public bool __124( )
	{
		return _240 == QUALITY.HIGH;
	}

	public Localization.ALPHABET __125( )
	{
		return _194[_232];
	}

	public FontType __115( )
	{
		switch( __125( ) )
		{
		case Localization.ALPHABET.LATIN: return _195;
		case Localization.ALPHABET.CYRILLIC: return _196;
		case Localization.ALPHABET.CJK: return _197[_232];
		}
		return _195;
	}

	public void __126( )
	{
		switch( _238 )
		{
		case 0: _188 = 0.8f; break;
		case 1: _188 = 0.9f; break;
		case 2: _188 = 1; break;
		default: _188 = 1.1f; break;
		case 4: _188 = 1.2f; break;
		case 5: _188 = 1.3f; break;
		case 6: _188 = 1.4f; break;
		case 7: _188 = 1.5f; break;
		case 8: _188 = 1.6f; break;
		case 9: _188 = 1.7f; break;
		}
		if( _195 != null )
			_195.m_scale = _188;
		if( _196 != null )
			_196.m_scale = _188;
		for( int i = 0; i < _197.Length; i ++ )
			if( _197[i] != null )
				_197[i].m_scale = _188;
	}

	public void __127( Asset assetGraphics = null )
	{
		bool del = false;
		if( assetGraphics == null )
		{
			del = true;
			assetGraphics = G.OpenAsset(G.GraphicsFile );
		}
		if( _195 != null )
			_195.ReleaseTexture();
		if( _196 != null )
			_196.ReleaseTexture();
		for( int i = 0; i < _197.Length; i ++ )
			if( _197[i] != null )
				_197[i].ReleaseTexture();
		switch( __125( ) )
		{
		case Localization.ALPHABET.LATIN:
			if( _195 != null )
				_195.LoadTexture( assetGraphics );
			break;
		case Localization.ALPHABET.CYRILLIC:
			if( _196 != null )
				_196.LoadTexture( assetGraphics );
			break;
		case Localization.ALPHABET.CJK:
			if( _197[_232] != null )
				_197[_232].LoadTexture( assetGraphics);
			break;
		}
		if( del )
			assetGraphics.Close();
	}

	public void __128( )
	{
		switch( _239 )
		{
		case 0: _173 = _174 = 96; break;
		default: _173 = _174 = 128; break;
		case 2: _173 = _174 = 160; break;
		case 3: _173 = _174 = 192; break;
		case 4: _173 = _174 = 224; break;
		case 5: _173 = _174 = 256; break;
		}
	}

	public void __129( bool atStart = false )
	{
		_228._361 = false;
		int width = G.ScreenRect.width;
		int height = G.ScreenRect.height;
		if( G.IsHandheld() && _241 != -1 )
		{
			string n = _134[_241];
			string[] wh = n.Split(new char[] { '*' });
			width = int.Parse( wh[0] );
			height = int.Parse( wh[1] );
			if( atStart == false )
				Screen.SetResolution( width, height, _242 );
		}
		
		G.ScreenRect = new Rectangle( 0, 0, width, height );
		G.ScreenRatio = (float)width / height;
		if( _164 == RATIOMODE.NONE )
		{
			G.ViewRect = G.ScreenRect;
			G.ViewRatio = G.ScreenRatio;
			_171.width = (int)(_166.height * G.ScreenRatio);
			_171.height = _166.height;
			_172 = (float)_171.width / _171.height;
			if( _172 > _170 )
			{
				_171.width = _166.width;
				_172 = _170;
				G.ViewRect.width = (int)(G.ViewRect.height * _172);
				G.ViewRect.x = (G.ScreenRect.width - G.ViewRect.width) / 2;
				G.ViewRatio = _172;
			}
		}
		else
		{
			_172 = _170;
			_171.width = _166.width;
			_171.height = _166.height;
			G.ViewRatio = _170;
			if( G.ScreenRatio <= _170 ) // tall
			{
				G.ViewRect.x = 0;
				G.ViewRect.width = G.ScreenRect.width;
				G.ViewRect.height = (int)(G.ViewRect.width / G.ViewRatio);
				switch( _164 )
				{
				case RATIOMODE.BOTH:
					G.ViewRect.y = (G.ScreenRect.height - G.ViewRect.height) / 2;
					break;
				case RATIOMODE.BOTTOM:
					G.ViewRect.y = 0;
					break;
				case RATIOMODE.TOP:
					G.ViewRect.y = G.ScreenRect.height - G.ViewRect.height;
					break;
				}
			}
			else
			{
				G.ViewRect.y = 0;
				G.ViewRect.height = G.ScreenRect.height;
				G.ViewRect.width = (int)(G.ViewRect.height * G.ViewRatio);
				G.ViewRect.width += G.ViewRect.width % 2;
				G.ViewRect.x = (G.ScreenRect.width - G.ViewRect.width) / 2;
			}
		}
		__171(null);

		for( int i = 0; i < _213.Length; i ++ )
			_213[i].__129();
	}
	
	public bool __70( )
	{
		Asset asset = G.OpenAsset(G.GameDataFile );
		if( asset == null )
		{
			return false;
		}
		
		Asset assetGraphics = G.OpenAsset(G.GraphicsFile );
		if( assetGraphics == null )
		{
			asset.Close();
			return false;
		}

		// The skipped reads are header values this method does not keep.
		asset.ReadHeader();
		asset.ReadString();
		_167 = asset.ReadString();
		_168 = asset.ReadBool();
		_169 = asset.ReadInt();
		// Two bytes are read one after the other; the first goes to _190 and the second to _191.
		_190 = asset.ReadByte() == 0 ? false : true;
		_191 = asset.ReadByte() == 0 ? false : true;
		_189 = false;
		int dn = asset.ReadShort();
		if( dn != 0 )
		{
			_189 = true;
			int mm = asset.ReadByte();
			int nn = asset.ReadByte();
			
			// is version ok?
			if( G.Version[0] > dn )
				_189 = false;
			else if( G.Version[0] == dn )
			{
				if( G.Version[1] > mm )
					_189 = false;
				else if( G.Version[1] == mm )
				{
					if( G.Version[2] >= nn )
						_189 = false;
				}
			}
		}
		_165 = asset.ReadBool();
		
		bool[] debug = new bool[4];
		for( int i = 0; i < 4; i ++ )
			debug[i] = asset.ReadBool();
		_192 = debug[1];

		string lang = asset.ReadString();
		bool langIsSystem = asset.ReadBool();

		_193 = new string[asset.ReadByte()];
		_194 = new Localization.ALPHABET[_193.Length];
		_197 = new FontType[_193.Length];
		for( int i = 0; i < _193.Length; i ++ )
		{
			_193[i] = asset.ReadString();
			_194[i] = (Localization.ALPHABET)asset.ReadByte();
			if( _193[i] == lang )
			{
				_231 = i;
				_232 = i;
				_233 = i;
			}
		}
		// we use os language !
		if( langIsSystem )
		{
			// get device language in 2 letters
			string systemLang = G.GetSystemLanguage();
			// assign language name if same
			for( int i = 0; i < _193.Length; i ++ )
			{
				if( _193[i] == systemLang )
				{
					_231 = i;
					_232 = i;
					_233 = i;
					break;
				}
			}
		}
		Localization.Load( asset );
		if( _192 ) // low graphics support ?
		{
			_240 = QUALITY.LOW;
			Application.targetFrameRate = G.LowFrameRate;
		}

		__142(); // settings

		// Menu terms come per language as lists that end with an empty string, and term objects
		// are shared across languages by position.
		for( int l = 0; l < _193.Length; l ++ )
		{
			int me = 0;
			while( true )
			{
				string s = asset.ReadString( );
				if( s == string.Empty )
					break;
				Term you;
				if( me < _228._357.Count )
					you = _228._357[me];
				else
				{
					you = new Term();
					_228._357.Add( you );
				}
				you._630[l] = s;
				me ++;
			}
		}

		_166 = new Rectangle( 0, 0, asset.ReadShort(), asset.ReadShort() );
		_170 = (float)_166.width / _166.height;
		_171 = _166;
		_172 = _170;
		
		// The font scale and icon size are worked out from the settings just read, before the
		// fonts that use them are built.
		__126( );
		__128( );
		
		_164 = (RATIOMODE)asset.ReadByte();
		_195 = new FontType();
		_195.Load(asset, _188, Localization.ALPHABET.LATIN );
		_196 = new FontType();
		_196.Load(asset, _188, Localization.ALPHABET.CYRILLIC );

		_180 = asset.ReadColor( 255, 255, 255 );
		_181 = asset.ReadColor( 87, 230, 87 );
		_182 = asset.ReadColor( 87, 230, 87 );
		_183 = asset.ReadColor( 255, 255, 255 );
		_184 = asset.ReadColor( 87, 230, 87 );
		_185 = asset.ReadColor( 255, 255, 96 );
		
		_198 = asset.ReadBool();
		_199 = asset.ReadBool();
		_200 = asset.ReadString();
		_201 = asset.ReadBool();
		_202 = asset.ReadBool();
		_203 = asset.ReadBool();
		_204 = asset.ReadBool();
		_205 = asset.ReadBool();
		_206 = asset.ReadBool();
		_207 = asset.ReadByte();
		_208 = new int[_207];
		_209 = new Sprite[_207];
		_210 = new Sprite[_207];
		for( int i = 0; i < _207; i ++ )
		{
			_208[i] = asset.ReadInt();
			_209[i] = asset.ReadSprite();
			_210[i] = asset.ReadSprite();
			int iMemorySetSize = asset.ReadInt();
			// A size of 0 marks the slot as having no preset save; otherwise the embedded bytes
			// are written to newgame<i>.sav for __32 to load.
			if( iMemorySetSize > 0 )
			{
				string sfile = G.SaveFolder + "newgame" + i.ToString() + ".sav";
				byte[] k = asset.ReadBytes( iMemorySetSize );
				Stream sstream = new FileStream( sfile, FileMode.Create, FileAccess.Write );
				if( sstream != null )
				{
					sstream.Write( k, 0, iMemorySetSize );
					sstream.Dispose();
				}
			}
			else
				_208[i] = 0;
		}
		asset.ReadBool();
		asset.ReadString();

		
		_227 = new List<Sentence>();
		_226 = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

		_212 = new Scenario( );
		_212.__51( asset );
		
		__131( asset );
		
		// CJK fonts follow as name-and-data pairs until a name matches no known language; an empty
		// name also ends the list.
		for( ; ; )
		{
			int cc = __117( asset.ReadString() );
			if( cc == -1 )
				break;
			_197[cc] = new FontType();
			_197[cc].Load( asset,_188, Localization.ALPHABET.CJK );
		}
		
		for( int i = 0; i < _159.Length; i ++ )
		{
			_159[i] = asset.ReadSprite();
			_160[i] = asset.ReadByte();
			if( _159[i] != null )
				_159[i].LoadContent( assetGraphics );
		}
		
		_161 = asset.ReadSprite();
		_163 = asset.ReadSprite();
		_163.LoadContent( assetGraphics );
		
		_162 = asset.ReadSprite();
		_162.LoadContent( assetGraphics );

		// icons
		_144 = asset.ReadSprite();
		_145 = asset.ReadSprite();
		_146 = asset.ReadSprite();
		_147 = asset.ReadSprite();
		if( G.IsHandheld() )
		{
			_144.LoadContent( assetGraphics );
			_145.LoadContent( assetGraphics );
			_146.LoadContent( assetGraphics );
			_147.LoadContent( assetGraphics );
		}

		_148 = asset.ReadSprite();
		if( _148 != null )
			_148.LoadContent( assetGraphics );
		
		_149 = asset.ReadSprite();
		_149.LoadContent( assetGraphics );
		_150 = asset.ReadSprite();
		_150.LoadContent( assetGraphics );
		_151 = asset.ReadSprite();
		_151.LoadContent( assetGraphics );
		_152 = asset.ReadSprite();
		_152.LoadContent( assetGraphics );
		_153 = asset.ReadSprite();
		_153.LoadContent( assetGraphics );
		_154 = asset.ReadSprite();
		_154.LoadContent( assetGraphics );
		_155 = asset.ReadSprite();
		_155.LoadContent( assetGraphics );
		_156 = asset.ReadSprite();
		_156.LoadContent( assetGraphics );
		_157 = asset.ReadSprite();
		if( _205 ) // skip visible
			_157.LoadContent( assetGraphics );
		
		_158 = asset.ReadSprite();
		if( _158 != null )
			_158.LoadContent( assetGraphics );
		
		for( int i = 0; i < _221.Length; i ++ )
			if( _221[i] != null && _221[i]._389 != null )
				_221[i]._389.LoadContent( assetGraphics);
					
		_228._362 = _156;
		
		int soundCount = asset.ReadShort();
		for( int i = 0; i < soundCount; i ++ )
		{
			Sound so = asset.ReadSound( Sound.TYPE.SFX );
			_225.Add( so._290, so );
		}
		
		// extra
		if( G.BuiltInFont != null )
		{
			G.BuiltInFont.Release();
			G.BuiltInFont = null;
		}
		
		__127( assetGraphics );
		
		asset.Close();
		assetGraphics.Close();
		
		// With the developer flag off, the main menu opens straight on new game, continue or quit,
		// whichever first has a sprite.
		if( _191 == false )
		{ // if devmod is off then gofast in menu main
			if( _159[0] != null ) // new game
				_228.__1(8, true, false, false);
			else if( _159[1] != null ) // continue
				_228.__1(9, true, false, false);
			else // quit
				_228.__1(1, true, false, false);
		}

		return true;
	}

	public UserEvent __130( Asset asset )
	{
		UserEvent userEvent = new UserEvent();
		userEvent._55 = asset.ReadByte();
		userEvent._631 = asset.ReadString();
		userEvent._632 = asset.ReadString();
		userEvent._50.__51( asset );
		return userEvent;
	}

	public void __131( Asset asset )
	{
		_213 = new Scene[asset.ReadShort()];
		_214 = new Dictionary<string, Scene>( _213.Length, StringComparer.OrdinalIgnoreCase );
		_215 = new Obj[asset.ReadShort()];
		_216 = new Dictionary<string,Obj>( _215.Length, StringComparer.OrdinalIgnoreCase );
		_217 = new Dialog[asset.ReadShort()];
		_218 = new Dictionary<string,Dialog>( _217.Length, StringComparer.OrdinalIgnoreCase );
		_219 = new Cinematic[asset.ReadShort()];
		_220 = new Dictionary<string,Cinematic>( _219.Length, StringComparer.OrdinalIgnoreCase );
		// Slot 0 is a built-in player, so loaded players start at index 1 and the array is one
		// larger than the stored count.
		_221 = new Player[asset.ReadShort() + 1];
		_222 = new Dictionary<string,Player>( _221.Length, StringComparer.OrdinalIgnoreCase );
		_221[0] = new Player();
		_221[0].m_dump = true;
		_223 = new Effect[asset.ReadShort()];
		_224 = new Dictionary<string, Effect>( _223.Length, StringComparer.OrdinalIgnoreCase );
		int ii = 0, ij = 0, il = 0, im = 0, io = 1, iu = 0;
		// An entry's kind comes from the first letter of its name. Names with any other first
		// letter are read past by nothing, so the stream would lose alignment.
		for( string name; ( name = asset.ReadString() ) != string.Empty; )
		{
			switch( name[0] )
			{
			case 'S':
			case 's':
				_213[ii ++] = __132( asset, name );
				_214.Add( name, _213[ii - 1] );
				break;
			case 'O':
			case 'o':
				_215[ij ++] = __133( asset, name );
				_216.Add( name, _215[ij - 1] );
				break;
			case 'D':
			case 'd':
				_217[il ++] = __134( asset, name );
				_218.Add( name, _217[il - 1] );
				break;
			case 'C':
			case 'c':
				_219[im ++] = __137( asset, name );
				_220.Add( name, _219[im - 1] );
				break;
			case 'P':
			case 'p':
				_221[io ++] = __138( asset, name );
				_222.Add( name, _221[io - 1] );
				break;
			case 'X':
			case 'x':
				_223[iu ++] = __139( asset, name );
				_224.Add( name, _223[iu - 1] );
				break;
			}
		}
		
		//lib objects
		for( int ig = 0; ig < _215.Length; ig ++ )
		{
			Obj lm = _215[ig];
			if( lm._371 == string.Empty )
				continue;
			lm._372 = __158(lm._371);
			if( lm._372 == null )
				continue;
			lm._389 = lm._372._389;
			lm._390 = lm._372._390;
			lm._391 = lm._372._391;
			lm._392 = lm._372._392;
			lm._393 = lm._372._393;
		}
	}

	public Scene __132( Asset asset, string uid )
	{
		Scene scene = new Scene();
		scene._1 = uid;
		scene._447 = !asset.ReadBool();
		scene._454 = __162(asset.ReadString());

		// image original size
		scene._16 = asset.ReadShort();
		scene._17 = asset.ReadShort();
		// image original pages
		scene._463 = asset.ReadShort();
		scene._464 = asset.ReadShort();
		scene._448 = asset.ReadBackground();
		scene._449 = true;
		scene._456 = __162(asset.ReadString());
		
		for( int j = 0; j < 2; j ++ )
		{
			scene._453[j] = asset.ReadBackground();
			scene._450[j] = asset.ReadBool();
			scene._457[j] = __162(asset.ReadString());
			scene.m_farSpeeds[j] = (float)asset.ReadShort() / 100f;
		}
		
		for( int j = 0; j < 4; j ++ )
		{
			scene._452[j] = asset.ReadBackground();
			scene._451[j] = asset.ReadBool();
			scene._455[j] = __162(asset.ReadString());
			scene.m_maskSpeeds[j] = (float)asset.ReadShort() / 100f;
		}

		scene._279 = asset.ReadString();

		scene._458 = new SceneObj();
		scene._458._529 = scene;
		scene._458._397 = null;
		scene._215 = new SceneObj[asset.ReadShort()];
		scene._484 = new SceneObj[scene._215.Length];

		int ih = 0; int mh = 0;
		for( int h = 0; h < scene._215.Length; h ++ )
		{
			SceneObj me = new SceneObj();
			scene._215[h] = me;
			me._529 = scene;
			me._397 = __158(asset.ReadString());
			me._297 = asset.ReadShort();
			me._298 = asset.ReadShort();
			me._377 = asset.ReadShort();
			if (me._377 == 0)
				me._377 = me._397._377;
			me._378 = asset.ReadShort();
			if (me._378 == 0)
				me._378 = me._397._378;
			me._532 = asset.ReadShort();
			me._533 = asset.ReadBool();
			me._534 = asset.ReadBool() == true ? BLENDMODE.ALPHA : BLENDMODE.OPAQUE;
			if( me._534 == BLENDMODE.ALPHA)
				ih ++;
			me._535 = asset.ReadBool();
			if( me._535 )
				mh ++;
			bool paths = asset.ReadBool();
			if( paths )
			{
				me._53 = new SpotPath[8];
				for( int j = 0; j < 8; j ++ )
				{
					int c = asset.ReadShort();
					if( c == 0 )
						me._53[j] = null;
					else
					{
						me._53[j] = new SpotPath();
						SpotPath e = me._53[j];
						e._594 = new Spot[c];
						e._7 = 0;
						for( int k = 0; k < e._594.Length; k ++ )
						{
							e._594[k] = new Spot();
							e._594[k]._290 = asset.ReadString();
							e._594[k]._297 = asset.ReadShort();
							e._594[k]._298 = asset.ReadShort();
							e._594[k]._598 = asset.ReadShort();
							e._594[k]._107 = (float)asset.ReadShort() / 1000f;
						}
					}
				}
			}
			bool cells = asset.ReadBool();
			if( cells )
			{
				me._536 = new Sheet[8];
				for( int j = 0; j < 8; j ++ )
				{
					int g = asset.ReadShort();
					if( g == 0 )
						me._536[j] = null;
					else
					{
						me._536[j] = new Sheet();
						Sheet u = me._536[j];
						u._423 = new SceneCell[g];
						u.m_mapCellByIndex = new Dictionary<int, SceneCell>();
						u._599 = new Dictionary<string,SceneCell>( StringComparer.OrdinalIgnoreCase );
						u._600 = new SceneCell[asset.ReadShort()];
						u._601 = new Router();
						u._601. Init( scene._463, scene._464 );
						// The second router exists only when some player set the needDoors flag.
						// Players are loaded in the same name loop as scenes, so a scene read
						// before such a player gets no second router.
						if( _288 ) //needDoors
						{
							u._602 = new Router();
							u._602. Init( scene._463, scene._464 );
						}
						int y = 0;
						List<int> bridgeDoors = new List<int>();
						List<int> bridgeCells = new List<int>();
						for( int p = 0; p < u._423.Length; p ++ )
						{
							SceneCell d = new SceneCell();
							u._423[p] = d;
							d._422 = me;
							d._290 = asset.ReadString();
							d._498 = asset.ReadShort();
							d._58 = asset.ReadShort();
							// Cells are addressed row-major over the scene page grid, for example
							// column 3 in row 2 of a 10-wide grid gives 2 * 10 + 3 = 23.
							int m = d._58 * scene._463 + d._498;
							
							// A duplicate grid index or name keeps the first cell, but every cell
							// still lands in the cell array.
							if( u.m_mapCellByIndex.ContainsKey( m ) == false )
								u.m_mapCellByIndex.Add( m, d );
							if( u._599.ContainsKey( d._290 ) == false )
								u._599.Add( d._290, d );
							d._499 = asset.ReadByte() == 0 ? false : true;
							d._500 = asset.ReadByte() == 0 ? false : true;
							d._504 = asset.ReadString();
							d._505 = (float)asset.ReadShort() / 100;
							d._506 = (float)asset.ReadShort() / 100;
							int bridgesCount = asset.ReadByte();
							if( bridgesCount > 0 )
							{
								d._501 = new List<int>();
								for( int bi = 0; bi < bridgesCount; bi ++ )
								{
									int doorCellIndex = asset.ReadShort();
									d._501.Add( doorCellIndex );
									bridgeDoors.Add( doorCellIndex );
									bridgeCells.Add( m );
								}
							}
							d._502 = asset.ReadString();
							string edges = asset.ReadString();
							// Only the first four edge flags come from the data, so the edge
							// string must be at least four characters; flags 4 to 7 are always on.
							d._503[0] = edges[0] == '1';
							d._503[1] = edges[1] == '1';
							d._503[2] = edges[2] == '1';
							d._503[3] = edges[3] == '1';
							d._503[4] = true;
							d._503[5] = true;
							d._503[6] = true;
							d._503[7] = true;
							d._507 = asset.ReadString();
							d._508 = asset.ReadInt();
							d._509 = asset.ReadString();
							d._510 = (sbyte)asset.ReadSByte();
							d._511 = asset.ReadString();
							d._512 = asset.ReadInt();
							d._513 = asset.ReadString();
							d._514 = (sbyte)asset.ReadSByte();
							d._515 = asset.ReadString();
							d._516 = asset.ReadInt();
							d._517 = asset.ReadString();
							d._518 = (sbyte)asset.ReadSByte();
							d._519 = asset.ReadString();
							d._520 = asset.ReadString();
							d._521 = asset.ReadInt();
							d._522 = asset.ReadString();
							d._523 = (sbyte)asset.ReadSByte();
							d._524 = asset.ReadString();
							d._525 = asset.ReadString();
							d._526 = asset.ReadInt();
							d._527 = asset.ReadString();
							d._528 = (sbyte)asset.ReadSByte();
							// Out-of-grid cells are kept in the sheet but left out of the router.
							if( m >= 0 && m < u._601._425.Length )
							{
								u._601._425[m] = d._500;
								if( d._501 != null )
								{
									Router.Bridge b = new Router.Bridge();
									u._601._426[m] = b;
									for( int bi = 0; bi < d._501.Count; bi ++ )
										b._423.Add( d._501[bi] );
								}
							}
							if( u._602 != null && m >= 0 && m < u._602._425.Length )
							{
								u._602. _425[m] = d._500;
								if( d._501 != null )
								{
									Router.Bridge b = new Router.Bridge();
									u._602. _426[m] = b;
									for( int bi = 0; bi < d._501.Count; bi ++ )
										b._423.Add( d._501[bi] );
								}
							}
							if( d._499 )
							{
								u._600[y] = d;
								y ++;
							}
						}
						// Bridges are made two-way here: each door cell named by a cell also gets
						// a link back to that cell. This runs after all cells, because a door may
						// come before the cell that names it.
						for( int bi = 0; bi < bridgeDoors.Count; bi ++ )
						{
							if( u._601._426[bridgeDoors[bi]] == null )
								u._601._426[bridgeDoors[bi]] = new Router.Bridge();
							u._601._426[bridgeDoors[bi]]._423.Add( bridgeCells[bi] );
							if( u._602 != null )
							{
								if( u._602._426[bridgeDoors[bi]] == null )
									u._602._426[bridgeDoors[bi]] = new Router.Bridge();
								u._602. _426[bridgeDoors[bi]]._423.Add( bridgeCells[bi] );
							}
						}
					}
				}
			}
			int pb = asset.ReadByte();
			me._537 = new int[pb];
			me._538 = new float[pb];
			for( int pp = 0; pp < pb; pp ++ )
			{
				me._537[pp] = asset.ReadShort();
				me._538[pp] = (float)asset.ReadShort() / 100;
			}
			int qq = asset.ReadByte();
			me._539 = new int[qq];
			me._540 = new float[qq];
			for( int rr = 0; rr < qq; rr ++ )
			{
				me._539[rr] = asset.ReadShort();
				me._540[rr] = (float)asset.ReadShort() / 100;
			}
		}

		// The alpha and mask lists keep the order of the scene's object list; their sizes are the
		// counts taken while reading.
		scene._485 = new SceneObj[ih];
		int ib = 0; int ic = 0;
		for( ; ib < scene._215.Length; ib ++ )
			if( scene._215[ib]._534 == BLENDMODE.ALPHA )
			{
				scene._485[ic] = scene._215[ib];
				ic ++;
			}
		
		scene._486 = new SceneObj[mh];
		int id = 0; int ie = 0;
		for( ; id < scene._215.Length; id ++ )
			if( scene._215[id]._535 == true )
			{
				scene._486[ie] = scene._215[id];
				ie ++;
			}

		scene._459 = new SceneLabel[asset.ReadShort()];
		for( int i = 0; i < scene._459.Length; i ++ )
		{
			scene._459[i] = new SceneLabel();
			scene._459[i]._529 = scene;
			scene._459[i]._290 = asset.ReadString();
			scene._459[i]._297 = asset.ReadShort();
			scene._459[i]._298 = asset.ReadShort();
			scene._459[i]._16 = asset.ReadShort();
			scene._459[i]._17 = asset.ReadShort();
			scene._459[i]._386 = asset.ReadTerm();
			scene._459[i]._530 = asset.ReadByte() == 1;
			scene._459[i]._531 = asset.ReadByte() == 1;
		}

		scene._460 = new SceneDoor[asset.ReadShort()];
		for( int q = 0; q < scene._460.Length; q ++ )
		{
			scene._460[q] = new SceneDoor();
			scene._460[q]._529 = scene;
			scene._460[q]._290 = asset.ReadString();
			scene._460[q]._297 = asset.ReadShort();
			scene._460[q]._298 = asset.ReadShort();
			scene._460[q]._16 = asset.ReadShort();
			scene._460[q]._17 = asset.ReadShort();
			scene._460[q]._386 = asset.ReadTerm();
		}

		scene._394 = new UserEvent[asset.ReadShort()];
		for( int i = 0; i < scene._394.Length; i ++ )
		{
			scene._394[i] = __130( asset );
			// Event type 14 sets a scene flag when it is present.
			if( scene._394[i]._55 == 14 )
				scene._461 = true;
		}

		scene._462 = new Goal[asset.ReadShort()];
		for( int i = 0; i < scene._462.Length; i ++ )
		{
			Goal goal = new Goal();
			scene._462[i] = goal;
			goal.Name = asset.ReadString();
			goal.States = new GoalState[asset.ReadShort()];
			for( int j = 0; j < goal.States.Length; j ++ )
			{
				GoalState state = new GoalState();
				goal.States[j] = state;
				state.Name = asset.ReadString();
				state.EnterScript = asset.ReadScript();
				state.EnterScript._369 = goal;
				state.ExitScript = asset.ReadScript();
				state.ExitScript._369 = goal;
			}
		}

		return scene;
	}

	public Obj __133( Asset asset, string uid )
	{
		Obj obj = new Obj();
		obj._1 = uid;

		obj._371 = asset.ReadString();
		obj._373 = asset.ReadShort();
		obj._374 = asset.ReadShort();
		obj._375 = asset.ReadShort();
		obj._376 = asset.ReadShort();
		obj._384 = false;
		obj._385 = asset.ReadColor( 255, 255, 255 );
		obj._386 = asset.ReadTerm();
		obj._387 = asset.ReadBool();
		obj._388 = asset.ReadBool();
		obj._377 = asset.ReadShort();
		obj._378 = asset.ReadShort();

		obj._379 = asset.ReadBool();
		// Frame rectangles are read for every sprite frame even when a later record points the
		// frame at another frame's pose, so the stream stays aligned whatever the flags say.
		if (obj._379)
		{
			obj._380 = (float)asset.ReadShort() / 1000f;
			obj._381 = asset.ReadByte();
		}

		obj._382 = asset.ReadBool();
		if (obj._382)
		{
			// The stored value is a divisor, so a value of 4 gives 0.25; a stored zero would make
			// this infinity.
			obj._383 = 1f / (float)asset.ReadByte();
		}

		obj._389 = asset.ReadSprite();
		obj._390 = asset.ReadSprite();
		
		obj._393 = new SubObj[asset.ReadByte()];
		for( int i = 0; i < obj._393.Length; i ++ )
		{
			obj._393[i] = new SubObj();
			obj._393[i]._397 = obj;
			obj._393[i]._290 = asset.ReadString();
			obj._393[i]._386 = asset.ReadTerm();
		}
		List<Frame> iframes = new List<Frame>();
		obj._392 = new Anim[asset.ReadShort()];
		for( int i = 0; i < obj._392.Length; i ++ )
		{
			obj._392[i] = new Anim();
			obj._392[i].m_name = asset.ReadString();
			obj._392[i].m_frameRate = asset.ReadByte();
			obj._392[i].m_triggerFrame = asset.ReadShort();
			obj._392[i].m_repeatCount = asset.ReadShort();
			obj._392[i].m_loopStart = asset.ReadShort();
			obj._392[i].m_loopEnd = asset.ReadShort();
			obj._392[i].m_loopRepeatCount = asset.ReadShort();
			obj._392[i].m_profile = (PROFILE)asset.ReadByte();
			obj._392[i].m_maxFrameCount = 0;
			
			obj._392[i].m_dirs = new AnimDir[8];
			for( int j = 0; j < 8; j ++ )
			{
				// Directions 0 and 1 are stored swapped in the data file: stream slot 0 fills
				// direction 1 and slot 1 fills direction 0; slots 2 to 7 map straight through.
				int me = j == 0 ? 1 : j == 1 ? 0 : j;
				obj._392[i].m_dirs[me] = new AnimDir();
				obj._392[i].m_dirs[me].m_direction = me;
				
				int framesCount = asset.ReadShort();
				if( framesCount > obj._392[i].m_maxFrameCount )
					obj._392[i].m_maxFrameCount = framesCount;
				
				obj._392[i].m_dirs[me].m_frames = new Frame[framesCount];
				for( int k = 0; k < framesCount; k ++ )
				{
					obj._392[i].m_dirs[me].m_frames[k] = new Frame();
					obj._392[i].m_dirs[me].m_frames[k].m_index = k;
					obj._392[i].m_dirs[me].m_frames[k].m_sameFrameIndex = -1;
					obj._392[i].m_dirs[me].m_frames[k].m_rect.x = asset.ReadShort();
					obj._392[i].m_dirs[me].m_frames[k].m_rect.y = asset.ReadShort();
					obj._392[i].m_dirs[me].m_frames[k].m_rect.width = asset.ReadShort();
					obj._392[i].m_dirs[me].m_frames[k].m_rect.height = asset.ReadShort();
					int samePoseDirIndex = -1;
					int samePoseFrameIndex = -1;
					int samePoseAnimIndex = asset.ReadByte();
					// 0xFF marks a frame with its own pose data. Any other value is an earlier
					// animation index, followed by a frame byte and a direction word.
					if( samePoseAnimIndex != 0xFF )
					{
						samePoseFrameIndex = asset.ReadByte();
						samePoseDirIndex = asset.ReadShort();
					}
					
					if( samePoseAnimIndex == 0xFF )
					{
						obj._392[i].m_dirs[me].m_frames[k].m_isMaskShared = false;
						obj._392[i].m_dirs[me].m_frames[k].m_mask = asset.ReadMask();
					}
					else
					{
						obj._392[i].m_dirs[me].m_frames[k].m_isMaskShared = true;
						// Indexes run animation, then direction table, then frame, so the
						// referenced animation must already be loaded, meaning it has a lower
						// index than this one.
						obj._392[i].m_dirs[me].m_frames[k].m_mask = obj._392[samePoseAnimIndex].m_dirs[samePoseFrameIndex].m_frames[samePoseDirIndex].m_mask;
						// The skipped int keeps the stream aligned with frames that store their
						// own pose here.
						asset.ReadInt();
					}
					
					obj._392[i].m_dirs[me].m_frames[k].m_subObjRects = new Rectangle[obj._393.Length];
					for( int s = 0; s < obj._393.Length; s ++ )
					{
						obj._392[i].m_dirs[me].m_frames[k].m_subObjRects[s] = new Rectangle();
						obj._392[i].m_dirs[me].m_frames[k].m_subObjRects[s].x = asset.ReadShort();
						obj._392[i].m_dirs[me].m_frames[k].m_subObjRects[s].y = asset.ReadShort();
						obj._392[i].m_dirs[me].m_frames[k].m_subObjRects[s].width = asset.ReadShort();
						obj._392[i].m_dirs[me].m_frames[k].m_subObjRects[s].height = asset.ReadShort();
					}
					
					iframes.Add ( obj._392[i].m_dirs[me].m_frames[k] );
				}
			}
			
			// The byte picks the default direction after all eight directions exist.
			obj._392[i].m_defaultDir = obj._392[i].m_dirs[asset.ReadByte()];
		}
		
		obj._391 = new Sprite[asset.ReadByte()];
		for( int i = 0; i < obj._391.Length; i ++ )
		{
			Sprite value = asset.ReadSprite();
			obj._391[i] = value;
			value.m_packGroup = (PACKGROUP)asset.ReadByte ();
			// A scene-group sprite stores a scene name; a fly-group sprite names an animation of
			// this object and is attached to it when that animation exists.
			if( value.m_packGroup == PACKGROUP.SCN ) // scene
				value.m_sceneUid = asset.ReadString ();
			else if( value.m_packGroup == PACKGROUP.FLY ) // fly
			{
				string v = asset.ReadString ();
				Anim anim = obj.__218( v );
				if( anim != null )
				{
					if( anim.m_sprites == null )
						anim.m_sprites = new List<Sprite>();
					anim.m_sprites.Add( value );
				}
			}
		}
		
		// The records follow the load order in iframes, but each carries its own frame index, so
		// they may come in any order and every frame is reached only by that index.
		for( int i = 0; i < iframes.Count; i ++ )
		{
			int spriteIndex = asset.ReadByte();
			int frameIndex = asset.ReadShort();
			int frameSameIndex = asset.ReadShort();
			// The flag is read before the same-frame check because every record carries it.
			iframes[frameIndex].m_isFlipped = asset.ReadBool();
			iframes[frameIndex].m_sprite = obj._391[spriteIndex];
			if( frameSameIndex == -1 )
			{
				iframes[frameIndex].m_source.x = asset.ReadShort();
				iframes[frameIndex].m_source.y = asset.ReadShort();
				iframes[frameIndex].m_source.width = asset.ReadShort();
				iframes[frameIndex].m_source.height = asset.ReadShort();
				iframes[frameIndex].m_isRotated = asset.ReadBool();
			}
			else
			{
				iframes[frameIndex].m_sameFrameIndex = frameSameIndex;
			}
		}
		// Shared frames are resolved in a second pass because a frame may point at one whose
		// record comes later in the stream.
		for( int ia = 0; ia < iframes.Count; ia ++ )
		{
			if( iframes[ia].m_sameFrameIndex != -1 )
			{
				int frameSameIndex = iframes[ia].m_sameFrameIndex;
				iframes[ia].m_sprite = iframes[frameSameIndex].m_sprite;
				iframes[ia].m_source = iframes[frameSameIndex].m_source;
				iframes[ia].m_isRotated = iframes[frameSameIndex].m_isRotated;
			}
		}
		
		obj._394 = new UserEvent[asset.ReadShort()];
		for( int i = 0; i < obj._394.Length; i ++ )
		{
			obj._394[i] = __130( asset );
		}
		return obj;
	}

	public Dialog __134( Asset asset, string uid )
	{
		Dialog dialog = new Dialog();
		dialog._1 = uid;
		
		dialog._29 = new Sentence();
		dialog._29._31 = dialog;
		int sentenceCount = asset.ReadShort();
		if( sentenceCount > 0 )
		{
			dialog._29._4 = new Sentence[sentenceCount];
			__136(asset, dialog._29 );
		}

		dialog._30 = new int[asset.ReadByte()];
		for( int i = 0; i < dialog._30.Length; i ++ )
			dialog._30[i] = asset.ReadShort();
		
		dialog._27 = asset.ReadScript();
		dialog._28 = asset.ReadScript();
		
		return dialog;
	}

	public void __135( Asset asset, Sentence sentence )
	{
		sentence._34 = asset.ReadShort();
		sentence._35 = asset.ReadBool();
		sentence._36 = asset.ReadBool();
		sentence._37 = asset.ReadShort();
		int mdv = asset.ReadByte();
		if( mdv != 0 )
		{
			sentence._38 = new int[mdv];
			for( int kdv = 0; kdv < mdv; kdv ++ )
				sentence._38[kdv] = asset.ReadShort();
		}
		sentence._39 = asset.ReadBool();
		sentence.m_onShow = asset.ReadInt();
		sentence.m_onSuccess = asset.ReadInt();
		if( sentence.m_onSuccess != 0 )
			_227.Add( sentence );
		sentence._545 = asset.ReadBool();
		sentence._40 = asset.ReadString();
		sentence.m_doNotSay = asset.ReadBool();
		sentence.m_neverHide = asset.ReadBool();
		sentence._250 = asset.ReadBool();
		sentence._41 = asset.ReadSByte();
		sentence._42 = asset.ReadString();
		sentence._43 = asset.ReadBool();
		sentence._44 = asset.ReadString();
		sentence._45 = asset.ReadBool();
		sentence._48 = asset.ReadString();
		sentence._46 = asset.ReadBool();
		sentence._47 = asset.ReadBool();

		sentence._8 = asset.ReadTerm();
		if( sentence._35 == false )
		{
			for( int kk = 0; kk < sentence._8._630.Length; kk ++ )
				if( sentence._8._630[kk] == string.Empty ) // blank line
					sentence._8._630[kk] += '\u0001';
		}
		sentence._50 = asset.ReadScript();
		sentence._49 = new SentenceVoice();
		for( int i = 0; i < _193.Length; i ++ )
		{
			int vc = asset.ReadByte();
			for( int j = 0; j < vc; j ++ )
				sentence._49._53[i].Add( asset.ReadString() );
		}
		int childsCount = asset.ReadShort(); // childs
		if( childsCount > 0 )
		{
			sentence._4 = new Sentence[childsCount];
			__136(asset, sentence);
		}
	}

	public void __136( Asset asset, Sentence parent )
	{
		// With shuffling on, condition sentences are placed first in random order and the rest
		// follow in file order. If any condition sentence has empty text in the language at index
		// _231, the original order is kept.
		if( _198 )
		{
			bool has = false;
			List<Sentence> conds = new List<Sentence>();
			List<Sentence> swaps = new List<Sentence>();
			for( int i = 0; i < parent._4.Length; i ++ )
			{
				Sentence se = new Sentence();
				se._33 = i;
				se._31 = parent._31;
				se._32 = parent;
				__135( asset, se );
				if( se._35 )
				{
					conds.Add( se );
					if( has == false && se._8._630[_231] == string.Empty )
						has = true;
				}
				else
					swaps.Add( se );
			}
			int l = conds.Count;
			int o = 0;
			while( o < l )
			{
				int k = has ? o : G.Random( conds.Count );
				parent._4[o ++] = conds[k];
				if( has == false )
					conds.RemoveAt( k );
			}
			for( int i = 0; i < swaps.Count; i ++ )
				parent._4[o ++] = swaps[i];
		}
		else
		{
			for( int i = 0; i < parent._4.Length; i ++ )
			{
				parent._4[i] = new Sentence();
				parent._4[i]._33 = i;
				parent._4[i]._31 = parent._31;
				parent._4[i]._32 = parent;
				__135( asset, parent._4[i] );
			}
		}
	}

	public Cinematic __137( Asset asset, string uid )
	{
		Cinematic cinematic = new Cinematic();
		cinematic._1 = uid;
		cinematic._5 = (float)asset.ReadShort() / 1000f;
		cinematic._2 = new string[_193.Length];
		for( int i = 0; i < _193.Length; i ++ )
			cinematic._2[i] = asset.ReadString();
		cinematic._3 = new string[_193.Length];
		for( int i = 0; i < _193.Length; i ++ )
			cinematic._3[i] = asset.ReadString();
		cinematic._4 = new List<CinematicText>[_193.Length];
		for( int i = 0; i < _193.Length; i ++ )
		{
			cinematic._4[i] = new List<CinematicText>();
			for( ; ; )
			{
				int start = asset.ReadInt();
				if( start == 0 )
					break;
				CinematicText text = new CinematicText();
				text._7 = cinematic._4[i].Count;
				// A start of 0 ends the list, so starts are stored plus one millisecond; for
				// example 1501 means 1.5 s.
				text.m_start = (float)(start - 1) / 1000f;
				text.m_end = (float)asset.ReadInt() / 1000f;
				text._8 = asset.ReadString();
				cinematic._4[i].Add( text );
			}
		}
		cinematic._6 = asset.ReadBool();
		return cinematic;
	}

	public Player __138( Asset asset, string uid )
	{
		Player player = new Player();
		player._1 = uid;

		player._417 = asset.ReadBool();
		player._418 = asset.ReadBool();
		player._419 = asset.ReadBool();
		if( player._419 )
			_288 = true;

		player._389 = asset.ReadSprite();
		
		player._394 = new UserEvent[asset.ReadShort()];
		for( int i = 0; i < player._394.Length; i ++ )
		{
			player._394[i] = __130( asset );
		}
		
		return player;
	}

	public Effect __139( Asset asset, string uid )
	{
		Effect effect = new Effect();
		effect.m_uid = uid;
		effect.Load( asset );
		return effect;
	}

	public void __140( )
	{
		_230.Stop();
		
		__151();
		__148( 0f );
		__153();

		for( int i = 0; i < _213.Length; i ++ )
			_213[i].__30();
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__30();
		for( int i = 0; i < _217.Length; i ++ )
			_217[i].__30();
		for( int i = 0; i < _221.Length; i ++ )
			_221[i].__30();
		for( int i = 0; i < _223.Length; i ++ )
			_223[i].Reset();
		
		var values = _226.ToArray();
		for( int i = 0; i < values.Length; i ++ )
			values[i].Value.__30( );
		values = null;
		_226.Clear();

		_229.__30();
		_212.__30( );
		
		__171( new string[0] );

		_107 = false;
		_243 = false;
		_244 = -1;
		_245 = -1;
		_246 = -1;
		_247 = null;
		_249 = _203;
		_248 = true;
		_250 = false;
		_251 = false;
		_252 = false;
		_253 = false;
		_256.Clear();
		
		m_fade = 0;
		m_shake = 0;
		_271 = -1;
		_285 = false;
		_286 = null;
	}

	public bool __31( int index )
	{
		string file = G.SaveFolder + "game" + index.ToString() + ".sav";

		Stream stream = new FileStream( file, FileMode.OpenOrCreate, FileAccess.Write );
		if( stream == null )
			return false;
		stream.SetLength( 0 );
		
		// 25 is the save format number; __32 refuses any other.
		G.WriteInt( stream, 25 );
		G.WriteString( stream, _167 );
		G.WriteBool( stream, _168 );
		G.WriteInt( stream, _169 );
		
		string date = DateTime.Now.ToString();
		G.WriteString( stream, date );
		
		G.WriteInt( stream, _226.Count );
		var values = _226.ToArray();
		for( int i = 0; i < values.Length; i ++ )
		{
			G.WriteString( stream, values[i].Value._290 );
			G.WriteString( stream, values[i].Value._633 );
		}
		values = null;

		// Scene indices are saved counting only scenes whose _447 flag is false, so saves skip
		// those scenes; __155 maps them back.
		G.WriteInt( stream, __156(_244) );
		G.WriteInt( stream, __156(_245) );
		G.WriteInt( stream, _246 );

		G.WriteInt( stream, _177.Length );
		for( int i = 0; i < _177.Length; i ++ )
			G.WriteString( stream, _177[i]._1 );
		G.WriteBool( stream, _250 );
		G.WriteBool( stream, _252 );
		G.WriteBool( stream, _253 );

		for( int i = 0; i < _221.Length; i ++ )
			_221[i].__31( stream );
		
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__31( stream );
		
		for( int i = 0; i < _213.Length; i ++ )
			_213[i].__31( stream );
		
		for( int i = 0; i < _217.Length; i ++ )
			_217[i].__31( stream );

		_212.__31( stream );
		
		if( _283 == null )
		{
			G.WriteString( stream, string.Empty );
			G.WriteByte( stream, 0 );
		}
		else
		{
			G.WriteString( stream, _283._290 );
			// The volume is stored as a percent in one byte, for example 0.8 is stored as 80.
			G.WriteByte( stream, ( byte )( _283._618 * 100 ) );
		}
		
		stream.Dispose();
		return true;
	}

	public bool __32( int index, bool isNewgame = false )
	{
		// All state is reset first, so a failed load still leaves a fresh game.
		__140();
		string t = isNewgame ? "newgame" : "game";
		string file = G.SaveFolder + t + index.ToString() + ".sav";
		if( G.FileExists( file ) == false )
			return false;

		Asset asset = G.OpenAsset(file );
		if( asset == null )
			return false;
		// Save files are read with compression on, although __31 writes through a plain stream.
		asset.m_isSave = true; // compression=on

		if( asset.ReadInt() != 25 )
		{
			asset.Close();
			return false;
		}
		asset.ReadString();
		// A save is rejected when its header values differ from the loaded game's _168 and _169.
		if( asset.ReadBool() != _168 || asset.ReadInt( ) != _169 )
		{
			asset.Close();
			return false;
		}
		asset.ReadString();
		int vars = asset.ReadInt();
		for( int i = 0; i < vars; i ++ )
		{
			Variable vb = new Variable();
			vb._290 = asset.ReadString();
			vb._633 = asset.ReadString();
			_226.Add( vb._290, vb );
		}

		_244 = __155( asset.ReadInt() );
		_245 = __155( asset.ReadInt() );
		_246 = asset.ReadInt();
		
		string[] players = new string[asset.ReadInt()];
		for( int i = 0; i < players.Length; i ++ )
			players[i] = asset.ReadString();
		// These three flags are read only to keep the stream aligned; they are not restored.
		asset.ReadBool();
		asset.ReadBool();
		asset.ReadBool();

		for( int i = 0; i < _221.Length; i ++ )
			_221[i].__32(asset);
		
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__32(asset);
		
		for( int i = 0; i < _213.Length; i ++ )
			_213[i].__32(asset);

		for( int i = 0; i < _217.Length; i ++ )
			_217[i].__32(asset);

		_212.__32(asset);
		
		// The inventory layout is rebuilt for the saved party before music starts and the scene is
		// entered.
		__171( players );
		
		string musicName = asset.ReadString();
		float musicVolume = (float)asset.ReadByte() / 100f;
		if( musicName != string.Empty )
		{
			__150( musicName, musicVolume );
		}

		asset.Close();

		__168();

		Scene scn = __165();
		if( scn != null )
			scn.__219( 16, scn._1, string.Empty, false, false, null );

		return true;
	}

	public void __141( )
	{
		if( G.SettingsFile == string.Empty )
			return;
		
		Stream stream = new FileStream( G.SettingsFile, FileMode.OpenOrCreate, FileAccess.Write );
		if( stream == null )
			return;
		stream.SetLength( 0 );
		
		G.WriteInt( stream, 1 );

		G.WriteString( stream, "audioLanguage" );
		G.WriteString( stream, _193[_233] );
		G.WriteString( stream, "textLanguage" );
		G.WriteString( stream, _193[_232] );
		G.WriteString( stream, "subtitle" );
		G.WriteString( stream, ( ( int )( _234 ) ).ToString() );
		G.WriteString( stream, "sound" );
		G.WriteString( stream, _235.ToString() );
		G.WriteString( stream, "voice" );
		G.WriteString( stream, _236.ToString() );
		G.WriteString( stream, "song" );
		G.WriteString( stream, _237.ToString() );
		G.WriteString( stream, "font" );
		G.WriteString( stream, _238.ToString() );
		G.WriteString( stream, "icon" );
		G.WriteString( stream, _239.ToString() );
		G.WriteString( stream, "quality" );
		G.WriteString( stream, ( ( int )( _240 ) ).ToString() );
		G.WriteString( stream, "newgame" );
		G.WriteString( stream, m_optionNewgame.ToString() );

		stream.Dispose();
	}
	
	public void __142( )
	{
		if( G.SettingsFile == string.Empty )
			return;
		
		if( G.FileExists( G.SettingsFile ) == false )
			return;
		
		Stream stream = new FileStream( G.SettingsFile, FileMode.Open, FileAccess.Read );
		if( stream == null )
			return;

		if( G.ReadInt( stream ) != 1 )
		{
			stream.Dispose();
			return;
		}
		// Settings are key/value string pairs after a version of 1; unknown keys are skipped. A
		// language not found falls back to index 0.
		for( ; stream.Position < stream.Length; )
		{
			string s = G.ReadString( stream );
			string t = G.ReadString( stream );
			switch( s )
			{
			case "audioLanguage": //listener language
				_233 = 0;
				for( int j = 0; j < _193.Length; j ++ )
					if( G.Compare( _193[j], t ) == 0 )
					{
						_233 = j;
						break;
					}
				break;
			case "textLanguage": // text language
				_232 = 0;
				for( int j = 0; j < _193.Length; j ++ )
					if( G.Compare( _193[j], t ) == 0 )
					{
						_232 = j;
						break;
					}
				break;
			case "subtitle":
				_234 = (SUBTITLE)int.Parse( t );
				break;
			case "sound":
				_235 = int.Parse( t );
				break;
			case "voice":
				_236 = int.Parse( t );
				break;
			case "song":
				_237 = int.Parse( t );
				break;
			case "font":
				_238 = int.Parse( t );
				break;
			case "icon":
				_239 = int.Parse( t );
				break;
			case "quality":
				_240 = (QUALITY)int.Parse( t );
				// Quality 0 picks frame rate G.HighFrameRate and any other value picks G.LowFrameRate.
				Application.targetFrameRate = ( ( int )( _240 ) ) == 0 ? G.HighFrameRate : G.LowFrameRate;
				break;
			case "newgame":
				m_optionNewgame = int.Parse( t );
				break;
			}
		}
		stream.Dispose();
	}

	public void __143( string msg )
	{
	}

	public void __144( bool escapeKey )
	{
		if( _230.__23() )
			return;
		// The menu is shown over the game without the UI when the UI is hidden or _252 is set.
		bool ui = __145() == false || _252;
		if( escapeKey && _228.__23( ) )
		{
			if( _228._34 == 1 )
			{
				if( _228._358 == false )
					_228.Close();
			}
			else
				_228.__1(1, _228._358, ui, false);
		}
		else
		{
			_247 = null;
			_285 = false;
			_228.__1(1, false, ui, false);
		}
	}

	public bool __145( )
	{
		if( _107 )
			return false;
		if( _230.__23() )
			return false;
		if( G.Game._228.__23() )
			return false;
		if( G.Game._229.__23() )
			return false;
		if( __146() )
			return false;
		if( m_fade != 0 || m_shake != 0)
			return false;
		Player pr = __166();
		if( pr == null || pr._422 == null )
			return false;

		if( pr._422._529._473 )
			return false;
		
		// When _587 is 1, the UI shows only while _586 holds and _582 is -1.
		if( pr._422._587 == 1 )
		{
			if( pr._422._586 == false || pr._422._582 != -1 )
				return false;
		}

		if( pr._422._581 != null && pr._422._581._292 == 2 )
			return false;
		if( pr._422._44 != null )
		{
			string n = pr._422._44.m_name;
			if( n != pr._422._546 && n != pr._422._547 )
				return false;
		}

		return true;
	}

	public bool __146( )
	{
		return _250 || _253;
	}

	public bool __147( )
	{
		return _283 != null;
	}

	public void __148( float fadeDuration = 0 )
	{
		if( _283 == null )
			return;
		if( fadeDuration > 0 )
		{
			_274 = 1;
			_275 = 0;
			_276 = fadeDuration;
			_277 = _283.__478();
			_278 = 0;
		}
		else
		{
			_274 = 0;
			_283.Stop();
		}
	}

	public void __149( float volume, float fadeDuration )
	{
		if( _283 == null )
			return;
		if( fadeDuration > 0 )
		{
			_274 = 2;
			_275 = 0;
			_276 = fadeDuration;
			_277 = _283.__478();
			_278 = volume;
		}
		else
			_283.__477( volume );
	}

	public bool __150( string name, float volume = 1.0f )
	{
		__148(0f);
		if( name != string.Empty )
		{
			_279._290 = name;
			return _279.__25(volume);
		}
		return false;
	}

	public void __151( )
	{
		if( _282 != null )
		{
			_282.Stop();
		}
	}

	public bool __152( string name )
	{
		__151();
		if( name != string.Empty )
		{
			_49._290 = name;
			return _49.__25( 1f );
		}
		return false;
	}

	public void __153( )
	{
		// Stop must remove the sound from _281, or this loop never ends.
		while( _281.Count > 0 )
			_281[_281.Count - 1].Stop( );
	}

	public Sound __154( string name )
	{
		if( name == string.Empty )
			return null;
		Sound value;
		if( _225.TryGetValue( name, out value ) == false )
			return null;
		return value;
	}

	public int __155( int iSaveScene )
	{
		// __155 and __156 are inverses over scenes whose _447 flag is false; both return -1 when
		// nothing matches.
		int ic = 0;
		for( int i = 0; i < _213.Length; i ++ )
		{
			if( _213[i]._447 )
				continue;
			if( ic == iSaveScene )
				return i;
			ic ++;
		}
		return -1;
	}
	
	public int __156( int iGameScene )
	{
		int ic = 0;
		for( int i = 0; i < _213.Length; i ++ )
		{
			if( _213[i]._447 )
				continue;
			if( i == iGameScene )
				return ic;
			ic ++;
		}
		return -1;
	}

	public Scene __157( string uid )
	{
		if( uid == string.Empty )
				return null;
		Scene value;
		if( _214.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Obj __158( string uid )
	{
		if( uid == string.Empty )
			return null;
		Obj value;
		if( _216.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Dialog __159( string uid )
	{
		if( uid == string.Empty )
			return null;
		Dialog value;
		if( _218.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Player __160( string uid )
	{
		if( uid == string.Empty )
			return null;
		Player value;
		if( _222.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}
	
	public Cinematic __161( string uid )
	{
		if( uid == string.Empty )
			return null;
		Cinematic value;
		if( _220.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Effect __162( string uid )
	{
		if( uid == string.Empty )
			return null;
		Effect value;
		if( _224.TryGetValue( uid, out value ) == false )
			return null;
		return value;
	}

	public Variable __163( string name )
	{
		if( name == string.Empty )
			return null;
		Variable value;
		if( _226.TryGetValue( name, out value ) == false )
			return null;
		return value;
	}

	public Player __164( )
	{
		return _221[0];
	}

	public Scene __165( )
	{
		return _244 == -1 ? null : _213[_244];
	}

	public Player __166( )
	{
		return _246 == -1 ? null : _221[_246];
	}

	public Router __167( )
	{
		if( !G.Game._288 )
			return null;
		Player player = G.Game.__166();
		if( player == null || player._422 == null )
			return null;
		return player.__167();
	}

	public void __168( )
	{
		if( _244 == -1 )
			return;

		_213[_244].__53( );
		Player player = __166();
		if( player != null )
		{
			player._422 = _213[_244].__158( player._397 );
		}
		
		// look for obj overlaps
		if( player != null && player._422 != null )
		{
			__172( _213[_244]._1, player._422._397._1, true );
		}
		
		for( int i = 0; i < _213[_244]._215.Length; i ++ )
		{
			_213[_244]._215[i].__24( );
		}
	}

	public void __169( string uid, bool callEnterExitEvents = true, bool callSwitchEvent = false )
	{
		int n = -1;
		for( int i = 0; i < _213.Length; i ++ )
		{
			if( G.Compare( _213[i]._1, uid ) == 0 )
			{
				n = i;
				break;
			}
		}
		Scene t = n == -1 ? null : _213[n];
		
		// Order matters: the exit event fires and the old scene unloads before the index moves;
		// the new scene loads, then the player is placed, overlaps are checked, objects refresh,
		// and only then do the enter and switch events fire.
		if( _244 != -1)
		{
			if( callEnterExitEvents )
				_213[_244].__219( 15, _213[_244]._1, string.Empty, false, false, null );
			_213[_244].__54( t );
		}

		_245 = _244;
		_244 = n;
		if( _244 != -1 )
		{
			_213[_244].__53( );
		}
		
		Player pr = __166();
		if( pr != null )
		{
			if( _244 == -1 )
				pr._422 = null;
			else
				pr._422 = _213[_244].__158(pr._397);
		}
		if( _244 != -1 && pr != null && pr._422 != null )
		{
			__172( _213[_244]._1, pr._422._397._1, true );
		}
		if( _244 != -1 )
		{
			for( int i = 0; i < _213[_244]._215.Length; i ++ )
			{
				_213[_244]._215[i].__24( );
			}
		}

		if( _244 != -1)
		{
			if( callEnterExitEvents )
				_213[_244].__219( 12, _213[_244]._1, string.Empty, false, false, null );
			if( callSwitchEvent )
				_213[_244].__219( 13, _213[_244]._1, string.Empty, false, false, null );
		}
		
		// Objects refresh again, since enter and switch events may have changed them.
		if( _244 != -1 )
		{
			for( int i = 0; i < _213[_244]._215.Length; i ++ )
			{
				_213[_244]._215[i].__24( );
			}
			_213[_244].__281( );
		}
	}

	public void __170( string uid )
	{
		int n = -1;
		for( int i = 1; i < _221.Length; i ++ )
		{
			if( G.Compare( _221[i]._1, uid ) == 0 )
			{
				n = i;
				break;
			}
		}
		if( n == -1 )
			return;

		Scene current = __165();
		Scene last = _221[n].m_lastScene;
		Obj obj = _221[n]._397;
		SceneObj sceneObj = null;
		if( last != null )
			sceneObj = last.__158( obj );
		else if( current != null )
			sceneObj = current.__158( obj );
		
		// The outgoing player keeps its scene and position so that switching back can restore them
		// after a fade.
		if( _246 != -1 )
		{
			_221[_246].__54();
			_221[_246].m_lastScene = current;
			_221[_246].m_lastX1K = _221[_246]._422._588;
			_221[_246].m_lastY1K = _221[_246]._422._589;
			_221[_246]._422 = null;
		}
		
		_246 = n;
		_285 = false;
		_221[_246].__53( );
		_221[_246]._422 = sceneObj;
		__183( _221[_246] );
		
		// A player in another scene starts a fade that switches scene halfway without enter or
		// exit events, then puts back the saved position.
		if( sceneObj != null && sceneObj._529 != current )
		{
			_262 = true;
			_263 = false;
			_264 = true;
			_265 = true;
			_261 = sceneObj._529._1;
			_257 = 0.3f;
			_258 = 0;
			_259 = _257 / 2f;
			_260 = 0;
			m_fade = 1;
		}
		
		__171(null);
	}

	public void __171( string[] players )
	{
		if( players != null )
		{
			_177 = new Player[players.Length];
			for( int i = 0; i < _177.Length; i ++ )
				_177[i] = __160( players[i] );
		}
		
		Player mainPlayer = null;
		for( int i = 0; i < _177.Length; i ++ )
		{
			if( _177[i] == __166() )
			{
				mainPlayer = __166();
				break;
			}
		}
		int t = _177.Length;
		// The main player has no slot of its own.
		if( t > 0 && mainPlayer != null )
			t --;
		int m = _171.width - _173;
		int a = _171.height;
		// Slot count follows the view width. For example, a width of 1280 with 128-pixel icons
		// gives (1152 / 128) + 1 = 10 slots.
		int iSlots = ( m / _173 ) + 1;
		int iScroll = iSlots - 1;
		// Item slots are what is left after the party slots and 4 fixed slots (two arrows, a
		// second-to-last slot and a last slot), never below 0.
		_176 = iSlots - t - 4;
		if( _176 < 0 )
			_176 = 0;
		int iHorizontalGap = ( _171.width - ( iScroll * _173 ) ) / 2;

		int iVerticalGap = 10;
		_178 = 0;
		_179 = _176 + 1;

		_175 = new Rectangle[iSlots];
		for( int i = 0; i < _175.Length; i ++ )
		{
			_175[i].y = a - _174 - iVerticalGap;
			_175[i].height = _174;
		}
		_175[0].x = iHorizontalGap;
		_175[0].width = _173;
		for( int i = 0; i < _176; i ++ )
		{
			_175[i + 1].x = _175[i].Right();
			_175[i + 1].width = _173;
		}
		if( _176 + 1 < iSlots )
		{
			_175[_176 + 1].x = _175[_176].Right();
			_175[_176 + 1].width = _173;
		}
		// Party slots follow the right arrow and keep _177's order without the main player; __179
		// counts the slots the same way.
		for( int i = _176 + 2, j = 0; j < _177.Length && i < iSlots; j ++ )
		{
			if( _177[j] == mainPlayer )
				continue;
			_175[i].x = _175[i - 1].Right();
			_175[i].width = _173;
			i ++;
		}
		// The last slot sits in a top corner, on the left when _202 is set, and its centre is
		// where taken items fly.
		if( iSlots - 3 >= 0 )
		{
			_175[iSlots - 2].x = _175[iSlots - 3].Right();
			_175[iSlots - 2].width = _173;
		}
		if( _202 )
			_175[iSlots - 1].x = 10;
		else
			_175[iSlots - 1].x = _171.width - _173 - 10;
		_175[iSlots - 1].width = _173;
		_175[iSlots - 1].y = 10;
		
		_254 = _175[iSlots - 1].Centre().x;
		_255 = _175[iSlots - 1].Centre().y;
	}

	public void __172( string uidScene, string uidObj, bool visible )
	{
		Obj mk = __158( uidObj );
		if( mk == null )
			return;

		if( visible == false )
		{
			if( _247 == mk )
				_247 = null;
		}
		
		for( int i = 0; i < _213.Length; i ++ )
		{
			for( int j = 0; j < _213[i]._215.Length; j ++ )
			{
				if( _213[i]._215[j]._397 == mk )
				{
					// The overlap state of every scene placement of the object is cleared before
					// the one in the given scene is set to 1.
					_213[i]._215[j]._545 = 0;
					break;
				}
			}
		}
		
		if( visible == false )
			return;
		
		if( mk._396 )
			return;

		if( mk.__166() != null && mk.__166().__226() == false )
			return;

		Scene ms = uidScene == string.Empty ? __165() : __157( uidScene );
		if( ms != null )
		{
			SceneObj so = ms.__158( uidObj );
			if( so != null )
			{
				so._545 = 1;
				if( mk.__166() != null )
					mk.__166().__228( mk );
			}
		}
	}

	public SceneObj __173( string uidScene, string uidObj )
	{
		if( uidObj == string.Empty )
			return null;
		Scene ms = uidScene == string.Empty ? __165() : __157( uidScene );
		if( ms == null )
			return null;
		return ms.__158( uidObj );
	}

	public void __174( string uid, int idSentence )
	{
		__175();
		Dialog d = __159( uid );
		if( d == null )
			return;
		
		_229._344 = d.__33( idSentence );
		if( _229._344 == null )
			_229._344 = d._29;
		if( _229._344 == d._29 && d._29.__41() == 0 && d._30.Length > 0 )
		{
			// choosePreset
			int sId = d._30[G.Random(d._30.Length)];
			_229._344 = d.__33(sId);
		}
		_229._343 ++;
		_229._31 = d;
		_229._31._27.__323();
		_229.Next(_229._344, true, true);
	}

	public void __175( )
	{
		_247 = null;
		_285 = false;
		_229.Quit();
	}

	public bool __176( )
	{
		return _229.__23();
	}

	public bool __177( int id )
	{
		Box ab = _212.__245( id );
		if( ab == null )
			return false;
		return ab._446;
	}

	public void __178( Obj obj )
	{
		Taker entity = new Taker();
		entity._397 = obj;
		Scene scene = __165();
		Player player = __166();
		if( scene != null && player != null && player._422 != null )
		{
			Point point = player._422._557.Centre();
			// The start point is stored divided by 10.
			entity._297 = point.x / 10;
			entity._298 = point.y / 10;
			_256.Add( entity );
		}
	}

	public Player __179( int xView, int yView )
	{
		if( _285 == false )
			return null;
		if( G.Game._171.Contains( xView, yView ) == false )
			return null;
		
		Player x = __166();
		Player mainPlayer = null;
		for( int i = 0; i < _177.Length; i ++ )
		{
			if( _177[i] == x )
			{
				mainPlayer = x;
				break;
			}
		}
		
		int j = _176 + 2;
		for( int i = 0; i < _177.Length; i ++ )
		{
			if( _177[i] == mainPlayer )
				continue;
			Rectangle k = _175[j++];
			if( k.Contains( xView, yView ) == true )
				return _177[i];
		}
		return null;
	}

	public void __180( Obj obj, SubObj subObj )
	{
		Scene scene = __165();
		Player player = __166();
		_286 = subObj;
		if( scene != null )
			scene.__219( 1, obj._1, string.Empty, false, false, null );
		
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__219( 1, obj._1, string.Empty, false, false );

		if( player != null )
			player.__219( 1, obj._1, string.Empty, false, false );
		_286 = null;
	}

	public void __181( Obj obj, SubObj subObj )
	{
		Scene scene = __165();
		Player player = __166();
		_286 = subObj;
		if( scene != null )
			scene.__219( 2, obj._1, string.Empty, false, false, null );
		
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__219( 2, obj._1, string.Empty, false, false );

		if( player != null )
			player.__219( 2, obj._1, string.Empty, false, false );
		_286 = null;
	}

	public void __182( Obj objA, Obj objB, SubObj subObj, bool twice )
	{
		Scene scene = __165();
		Player player = __166();
		_286 = subObj;
		bool ea = false;
		// The combine event stops at the first handler that takes it: scene, then objects, then
		// the player.
		if( scene != null && scene.__219( 5, objA._1, objB._1, ea, twice, null ) == true )
			ea = true;
		if( ea == false )
			for( int i = 0; i < _215.Length; i ++ )
				if( _215[i].__219( 5, objA._1, objB._1, ea, twice ) == true )
					ea = true;

		if( ea == false && player != null && player.__219( 5, objA._1, objB._1, ea, twice ) == true )
			ea = true;
		_286 = null;
	}

	public void __183( Player player )
	{
		Scene scene = __165();
		Player current = __166();
		if( scene != null )
			scene.__219( 21, player._1, string.Empty, false, false, null );
		
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__219( 21, player._1, string.Empty, false, false );

		if( current != null )
			current.__219( 21, player._1, string.Empty, false, false );
		player.__219( 21, player._1, string.Empty, false, false );
	}

	public void __184( string name )
	{
		Scene scene = __165();
		if( scene != null )
			scene.__219( 23, name, string.Empty, false, false, null );
		
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__219( 23, name, string.Empty, false, false );

		Player player = __166();
		if( player != null )
			player.__219( 23, name, string.Empty, false, false );
	}

	public void __28( )
	{
		_289 = Time.deltaTime;
		// Frame time is capped at 25 ms so that a stall doesn't jump fades, shakes or music fades
		// ahead.
		if( _289 > 0.025f )
			_289 = 0.025f;
		_24 += _289;
		
		if( _230.__23() == false )
		{
			if( Input.GetKeyDown( KeyCode.P ) || Input.GetKeyDown( KeyCode.Space ) )
				_107 = !_107;
		}
		if( _107 )
			return;
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
			__144(true);
		if( _283 != null )
			_283.__28( );
		if( _284 != null )
			_284.__28( );
		if( _282 != null )
			_282.__28();
		for( int i = 0; i < _281.Count; i ++ )
		{
			// __28 returns true when the sound removed itself from the list, so the index steps
			// back.
			if( _281[i].__28() )
				i --;
		}
		_137.Update();
		if( _228.__23() )
		{
			_228.Update();
		}
		else if( _230.__23() )
		{
			_230.__28();
		}
		else
		{
			_212.__28( );
			_229.Update();
			if( _244 != -1 )
				_213[_244].__28();
		}
	}

	public void __185( )
	{
		if( Camera.main != null )
		{
			RenderTexture frameBefore = G.GetFrameTexture( );
			G.SetRenderTarget(frameBefore);

			// STATE
			__29( );

			if( _287.Length > 0 )
				G.GetFont( ).Draw( _287, 10, 10, Color.white, 1.0f );
			
			// RENDER LAYERS
			G.Device.Present();
		}
	}

	public void __29( )
	{
		if( _228.__23() )
		{
			_228.Draw();
			if( _228.__211() && _144.m_material != null )
				G.Device.Draw( _144.m_material, _144.m_rect, 1.0f );
			return;
		}
		if( _230.__23() )
		{
			_230.__29();
			return;
		}

		Scene scene = __165();
		if( scene == null )
			G.ClearFrame();
		else
		{
			scene.__29();
			scene.__285();
		}
		
		bool isUIVisible = __145();
		Player player = __166();

		// inventory bar
		if( _285 )
		{
			if( _148 != null )
			{
				int tiles = _148.m_width / _148.m_height;
				int tileWidth = _173 * tiles;
				int tileX = 0;
				while( tileX < _171.width )
				{
					Rectangle tileRect = new Rectangle( tileX, _171.height - _174 - 10, tileWidth, _174 );
					G.Device.Draw( _148.m_material, tileRect, 1.0f );
					tileX += tileWidth;
				}
			}
			// Scrolling is offered only when the player has more items than there are item slots.
			bool canScroll = player != null && player._54.Count > _176;
			bool canScrollLeft = false;
			bool canScrollRight = false;
			if( canScroll )
			{
				if( player._347 > 0 )
					canScrollLeft = true;
				if( player._54.Count - player._347 > _176 )
					canScrollRight = true;
			}
			int arrows = 0;
			for( int i = 0; i < _175.Length; i ++ )
			{
				if( _175[i].width == 0 )
					continue;
				Sprite icon;
				if( i == _178 )
				{
					icon = canScrollLeft ? _152 : _153;
					arrows ++;
				}
				else if( i == _179 )
				{
					icon = canScrollRight ? _154 : _155;
					arrows ++;
				}
				else if( i == _175.Length - 1 )
					icon = _156;
				else if( i == _175.Length - 2 )
					icon = _151;
				else if( arrows == 2 )
					icon = _150;
				else
					icon = _149;
				G.Device.Draw( icon.m_material, _175[i], 1.0f );
			}
		}
		else if( _229.__23() )
		{
			if( _205 && _229._345 && _229._250 == false && _175[_175.Length - 1].width > 0 )
				G.Device.Draw( _157.m_material, _175[_175.Length - 1], 1.0f );
		}
		else if( _252 == false && _175[_175.Length - 1].width > 0 )
		{
			if( _249 )
				G.Device.Draw( _156.m_material, _175[_175.Length - 1], 1.0f );
			else if( isUIVisible && _137.IsDown && _24 - _137.DownTime > 0.5f )
				G.Device.Draw( _156.m_material, _175[_175.Length - 1], 1.0f );
		}

		if( player != null )
			player.__29();

		// taken objects fly to the inventory
		for( int i = 0; i < _256.Count; i ++ )
		{
			bool done = false;
			Taker taker = _256[i];
			if( taker._397._389.m_texture == null )
				done = true;
			else if( taker._24 > 0f )
			{
				float duration = 2f;
				float progress = G.Clamp( ( _24 - taker._24 ) / duration );
				progress = G.Ease( progress, 0f, 1f, true, true );
				// Scale grows then shrinks, from 0.5 up to 1.25 at the midpoint and back to 0.5.
				float scale = 0.5f + Mathf.Sin( progress * Mathf.PI ) * 0.75f;
				int takerX = taker._297 + (int)( ( _254 - taker._297 ) * progress );
				int takerY = taker._298 + (int)( ( _255 - taker._298 ) * progress );
				int takerWidth = (int)( G.Game._173 * 2 * scale );
				int takerHeight = (int)( G.Game._174 * 2 * scale );
				Rectangle takerRect = new Rectangle( takerX - takerWidth / 2, takerY - takerHeight / 2, takerWidth, takerHeight );
				G.Device.Draw( taker._397._389.m_material, takerRect, 1f - progress );
				if( progress == 1f )
					done = true;
			}
			else if( i == 0 )
			{
				// Takers wait in turn: a negative time marks the first one as queued, it starts
				// after 0.5 s, and each later one starts i * 0.5 s after the one before it.
				if( taker._24 == 0f )
					taker._24 = -_24;
				else if( _24 - -taker._24 > 0.5f )
					taker._24 = _24;
			}
			else if( _256[i - 1]._24 > 0f && _24 - _256[i - 1]._24 > i * 0.5f )
				taker._24 = _24;
			if( done )
			{
				_256.RemoveAt( i );
				i --;
			}
		}
		
		string commandText = string.Empty;
		SceneLabel label = null;
		Obj objHov = null;
		SubObj subObjHov = null;
		Player playerHov = null;
		SceneDoor door = null;

		// Hover checks run in priority order: labels, objects, labels hidden behind text, party
		// members, doors. Each step runs only if no earlier one found something.
		if( __146() == false )
		{
			// labels first in order to hide objects behind texts
			if( scene != null && _229.__23() == false )
			{
				label = scene.__256( _140, _141, true );
				if( label != null )
					commandText = label._386.__482();
			}

			// objects
			if( label == null )
			{
				if( scene != null && _229.__23() == false )
				{
					SceneObj so = scene.__254( _140, _141, _247 == null );
					if( so != null )
					{
						objHov = so._397;
						subObjHov = scene.__255( so, _140, _141 );
					}
				}
				
				// look for emanations
				if( objHov == null && player != null )
					objHov = player.__231( _142, _143 );
				
				if( objHov != null )
				{
					if( subObjHov == null || subObjHov._386.__482() == string.Empty )
						commandText = objHov._386.__482();
					else
						commandText = subObjHov._386.__482();
				}
			}
			
			// labels later in order to avoid hide object texts
			if( label == null && objHov == null && scene != null && _229.__23() == false )
			{
				label = scene.__256(_140, _141, false);
				if( label != null )
					commandText = label._386.__482();
			}

			// players
			if( label == null && objHov == null && scene != null && _229.__23() == false )
			{
				playerHov = __179( _142, _143 );
				if( playerHov != null && playerHov._397 != null )
					commandText = playerHov._397._386.__482();
			}

			// doors
			if( objHov == null && label == null && playerHov == null && scene != null && _229.__23() == false )
			{
				door = scene.__257(_140, _141);
				if( door != null )
					commandText = door._386.__482();
			}
		}

		_229.Draw();
		
		Material toolImage = null;
		Rectangle toolRect;
		if( _247 == null )
		{
			toolRect = _144.m_rect;
			
			if( isUIVisible == false && _229.__23() == false )
				toolImage = _147.m_material;
			else if( commandText == string.Empty )
				toolImage = _144.m_material;
			else
			{
				if( door == null )
					toolImage = _145.m_material;
				else
					toolImage = _146.m_material;
			}
		}
		else
		{
			bool has = false;
			door = null;
			if( objHov != null && objHov != _247 )
			{
				has = true;
				commandText =
					Localization.UseVerb.__482() + " « " + _247._386.__482() + " » " +
					Localization.UsePreposition.__482() + " « " + commandText + " »";
			}
			else if( label != null )
			{
				has = true;
				commandText =
					Localization.UseVerb.__482() + " « " + _247._386.__482() + " » " +
					Localization.UsePreposition.__482() + " « " + commandText + " »";
			}
			else if( playerHov != null )
			{
				has = true;
				commandText =
					Localization.UseVerb.__482() + " « " + _247._386.__482() + " » " +
					Localization.UsePreposition.__482() + " « " + commandText + " »";
			}
			else
				commandText =
					Localization.UseVerb.__482() + " « " + _247._386.__482() + " » " +
					Localization.UsePreposition.__482();
			
			if( has == true )
			{
				if( _247._390 == null )
				{
					toolImage = _247._389.m_material;
					toolRect = _247._389.m_rect;
					toolRect.x += toolRect.width / 2;
					toolRect.y += toolRect.height / 2;
					float znv = 1f - Mathf.Sin( _24 * 5 ) * 0.05f;
					int v = ( int )( toolRect.width * znv );
					int b = ( int )( toolRect.height * znv );
					toolRect.x -= v / 2;
					toolRect.y -= b / 2;
					toolRect.width = v;
					toolRect.height = b;
				}
				else
				{
					toolImage = _247._390.m_material;
					toolRect = _247._390.m_rect;
				}
			}
			else
			{
				toolImage = _247._389.m_material;
				toolRect = _247._389.m_rect;
			}
		}
		// The cursor rectangle is raised by half its height.
		toolRect.y -= toolRect.height / 2;
		
		// command
		
		if( _204 == false )
		{
			float commandAlpha = 1.0f;
			bool doDraw = false;
			Color commandColor = door == null ? _180 : _182;
			if( isUIVisible == false )
				_271 = -1;
			else if( commandText != string.Empty )
			{
				doDraw = true;
				_271 = 0;
				_272 = commandText;
				_273 = commandColor;
			}
			else if( _271 != -1 )
			{
				doDraw = true;
				commandText = _272;
				commandColor = _273;
				_271 += _289;
				commandAlpha = G.Lerp( G.Clamp( _271 / 0.4f ), 1f, 0f );
				if( commandAlpha == 0 )
					_271 = -1;
			}
			if( doDraw )
			{
				FontType f = __115( );
				f.DrawWrapped( commandText, commandColor, _171.width, 16, false );
			}
		}

		// fade, shake
		
		switch( m_fade )
		{
		// Fade steps: 1 darkens over _257, 2 switches scene or sends ENTER while fully black, 3
		// holds black for _258, and 4 clears over _259 and sends EXIT.
		case 1:
			{
				float t = _257;
				_260 += _289;
				if( _260 >= t )
					_260 = t;
				G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, G.Ease(_260 / t, 0.0f, 1.0f, true, true ) );
				G.Device.Draw( G.FadeMaterial, _171, 1.0f);
				if( _260 == t)
				{
					m_fade ++;
					_260 = 0;
				}
				break; 
			}
		case 2:
			{
				if( _262 )
				{
					__169( _261, _263, _264 );
					if( _265 && player != null && player._422 != null )
					{
						if( player.m_lastX1K != -1 )
						{
							player._422._588 = player.m_lastX1K;
							// The 1K coordinates divided by 16000 give the grid cell.
							player._422._590 = player._422._588 / 16000;
						}

						if( player.m_lastY1K != -1 )
						{
							player._422._589 = player.m_lastY1K;
							player._422._591 = player._422._589 / 16000;
						}
					}
				}
				else if( scene != null )
				{
					scene.__219( 19, _261, "ENTER", false, false, null );
				}
				G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, 1f );
				G.Device.Draw( G.FadeMaterial, _171, 1.0f);
				m_fade ++;
				_260 = 0;
				break; 
			}
		case 3:
			{
				float t = _258;
				_260 += _289;
				if( _260 >= t )
					_260 = t;
				G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
				G.Device.Draw( G.FadeMaterial, _171, 1.0f);
				if( _260 == t)
				{
					m_fade ++;
					_260 = 0;
				}
				break; 
			}
		case 4:
			{
				float t = _259;
				_260 += _289;
				if( _260 >= t)
				{
					m_fade = 0;
					if( scene != null && _262 == false )
					{
						scene.__219( 19, _261, "EXIT", false, false, null );
					}
				}
				else
				{
					G.FadeMaterial.color = new Color( 0.0f, 0.0f, 0.0f, 1 - G.Ease(_260 / t, 0.0f, 1.0f, true, true ) );
					G.Device.Draw( G.FadeMaterial, _171, 1.0f);
				}
				break; 
			}
		}
		
		if( m_shake != 0)
		{
			_270 += _289;
			float progress = G.Clamp(_270 / _267);
			// Amplitude is scaled by frame time, so the shake is the same at any frame rate.
			float amplitude = G.Lerp( progress, _268, _269) * _289;
			
			Rectangle shaken = G.Game._171;
			if( m_shake == 1 )
			{
				shaken.y += ( int )( G.Random( -amplitude, amplitude ) );
			}
			else
			{
				shaken.x += ( int )( G.Random( -amplitude, amplitude ) );
			}
			
			RenderTexture before = G.GetFrameTexture();
			RenderTexture frame = G.SetRenderTarget(before);
			G.ClearFrame();
			G.OpaqueMaterial.mainTexture = frame;
			G.Device.Draw( G.OpaqueMaterial, shaken, 1.0f);
			G.OpaqueMaterial.mainTexture = null;
			G.ReleaseFrameTexture(frame);

			if( progress == 1 )
			{
				m_shake = 0;
				// The shake-end event uses the current scene without a null check.
				scene.__219( 20, _266, string.Empty, false, false, null );
			}
		}

		// music fade
		if( _274 != 0 )
		{
			if( _283 == null )
			{
				_274 = 0;
			}
			else
			{
				_275 += _289;
				if( _275 >= _276 )
					_275 = _276;
				float copyval = _275 / _276;
				float newval = _277 + ( _278 - _277 ) * copyval;
				_283.__477( newval );
				if( _275 == _276 )
				{
					// Mode 1 fades out to silence and stops the music; mode 2 only ends at the
					// target volume.
					if( _274 == 1 )
					{
						_274 = 0;
						_283.Stop();
					}
					else
						_274 = 0;
				}
			}
		}

		if( _138 && _248 )
		{
			if( toolImage != null )
				G.Device.Draw( toolImage, toolRect, 1.0f );
		}
	}

	public void __186( bool pause )
	{
	}
}
