using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A place of the game: a background _448 of _16 x _17 pixels over a grid of _463 x _464 cells,
/// far layers behind it, its objects, mask layers in front, labels, doors, events and goals.
///
/// Three spaces: the world (scene pixels), the view (the world scrolled by _347, which objects are
/// drawn in) and the screen (the view zoomed by m_zoom about the centre of G.Game.m_viewRect, which the
/// player sees and what is drawn over the scene uses). Positions of objects are in 1/1000 pixel.
/// </summary>
public class Scene
{
	// Event types of the scene's own handlers (the others are fixed by their callers).
	private const int EVENT_LABEL = 3;
	private const int EVENT_LABEL_USE = 4;
	private const int EVENT_DOOR = 6;
	private const int EVENT_POST = 11;
	private const int EVENT_FRAME = 14;
	private const int EVENT_DELAY = 17;
	private const int EVENT_GOAL = 18;
	private const int EVENT_CLICK = 22;
	private const int EVENT_TRACKING_SHOT = 24;

	public string _1;
	public int _16;
	public int _17;
	public SceneObj[] _215;
	public string _279;
	// Horizontal scroll in pixels: view x = world x - _347.
	public int _347;
	public UserEvent[] _394;
	// Left out of saves.
	public bool _447;
	public BackgroundSprite _448;
	// Whether the background and the far and mask layers are shown on a new game.
	public bool _449;
	public bool[] _450 = new bool[2];
	public bool[] _451 = new bool[4];
	public BackgroundSprite[] _452 = new BackgroundSprite[4];
	public BackgroundSprite[] _453 = new BackgroundSprite[2];
	// Default shaders: post (whole scene), mask layers, background, far layers.
	public Effect _454;
	public Effect[] _455 = new Effect[4];
	public Effect _456;
	public Effect[] _457 = new Effect[2];
	// Speaks for the scene itself (no Obj).
	public SceneObj _458;
	public SceneLabel[] _459;
	public SceneDoor[] _460;
	// The scene has an event of type 14, fired every frame.
	public bool _461;
	public Goal[] _462;
	public int _463;
	public int _464;
	// Tracking shot: on, scroll and zoom from and to, its name, duration, time spent, the object.
	public bool _473;
	public int _474;
	public int _475;
	public float _476;
	public float _477;
	public string _478 = string.Empty;
	public float _479;
	public float _480;
	public SceneObj _481;
	// Set by setActiveField.
	public int _482 = -1;
	public int _483 = 16;
	// Objects by depth, the alpha objects and the mask objects.
	public SceneObj[] _484;
	public SceneObj[] _485;
	public SceneObj[] _486;
	public List<Delay> _487 = new List<Delay>();
	// Shaders in use: post, mask layers, background, far layers.
	public Effect _488;
	public Effect[] _489 = new Effect[4];
	public Effect _490;
	public Effect[] _491 = new Effect[2];
	// Mask layer fades: direction (1 in, -1 out, 0 none), time spent, duration; then opacity.
	public float[] _492 = new float[4];
	public float[] _493 = new float[4];
	public float[] _494 = new float[4];
	public float[] _495 = new float[4] { 1f, 1f, 1f, 1f };
	public float m_zoom = 1f;
	public float[] m_farSpeeds = new float[2];
	public float[] m_maskSpeeds = new float[4];

	private bool m_loaded;
	// Where the last walk on the floor was asked (world pixels), shown while the player walks.
	private bool m_walkMarked;
	private int m_walkX;
	private int m_walkY;

	/// <summary>
	/// Back to the new-game state: unloaded, objects and goals reset, layers shown and shaders as the
	/// data says, no delay, no fade, camera at the left with no zoom.
	/// </summary>
	public void __30( )
	{
		__54( null );
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__30();
		_458.__30();
		for( int i = 0; i < _462.Length; i ++ )
			_462[i].Reset();

		if( _448 != null )
			_448.SetVisible( _449 );
		for( int j = 0; j < _453.Length; j ++ )
			if( _453[j] != null )
				_453[j].SetVisible( _450[j] );
		for( int j = 0; j < _452.Length; j ++ )
			if( _452[j] != null )
				_452[j].SetVisible( _451[j] );

		_488 = _454;
		_490 = _456;
		for( int j = 0; j < _489.Length; j ++ )
			_489[j] = _455[j];
		for( int j = 0; j < _491.Length; j ++ )
			_491[j] = _457[j];

		for( int j = 0; j < 4; j ++ )
		{
			_492[j] = 0f;
			_493[j] = 0f;
			_494[j] = 0f;
			_495[j] = 1f;
		}
		_487.Clear();

		_347 = 0;
		m_zoom = 1f;
		_473 = false;
		_474 = 0;
		_475 = 0;
		_476 = 1f;
		_477 = 1f;
		_478 = string.Empty;
		_479 = 0f;
		_480 = 0f;
		_481 = null;
		_482 = -1;
		_483 = 16;
		m_walkMarked = false;
	}

	/// <summary>
	/// Objects, goal states, shown layers (background, far, mask) and shaders (post, background,
	/// masks, far), in the order __32 reads them.
	/// </summary>
	public void __31( Stream stream )
	{
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__31( stream );
		for( int i = 0; i < _462.Length; i ++ )
			G.WriteString( stream, _462[i].GetStateName() );

		G.WriteBool( stream, _448 != null && _448.m_visible );
		for( int j = 0; j < _453.Length; j ++ )
			G.WriteBool( stream, _453[j] != null && _453[j].m_visible );
		for( int j = 0; j < _452.Length; j ++ )
			G.WriteBool( stream, _452[j] != null && _452[j].m_visible );

		G.WriteString( stream, _488 == null ? string.Empty : _488.m_uid );
		G.WriteString( stream, _490 == null ? string.Empty : _490.m_uid );
		for( int j = 0; j < _489.Length; j ++ )
			G.WriteString( stream, _489[j] == null ? string.Empty : _489[j].m_uid );
		for( int j = 0; j < _491.Length; j ++ )
			G.WriteString( stream, _491[j] == null ? string.Empty : _491[j].m_uid );
	}

	/// <summary>
	/// Reads what __31 wrote. The scene is not loaded at this point (Game.Restore reset everything), so
	/// the shaders are only chosen here and taken by __53.
	/// </summary>
	public void __32( Asset asset )
	{
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__32( asset );
		for( int i = 0; i < _462.Length; i ++ )
			_462[i].StateIndex = _462[i].FindState( asset.ReadString() );

		bool shown = asset.ReadBool();
		if( _448 != null )
			_448.SetVisible( shown );
		for( int j = 0; j < _453.Length; j ++ )
		{
			shown = asset.ReadBool();
			if( _453[j] != null )
				_453[j].SetVisible( shown );
		}
		for( int j = 0; j < _452.Length; j ++ )
		{
			shown = asset.ReadBool();
			if( _452[j] != null )
				_452[j].SetVisible( shown );
		}

		_488 = G.Game.FindEffect( asset.ReadString() );
		_490 = G.Game.FindEffect( asset.ReadString() );
		for( int j = 0; j < _489.Length; j ++ )
			_489[j] = G.Game.FindEffect( asset.ReadString() );
		for( int j = 0; j < _491.Length; j ++ )
			_491[j] = G.Game.FindEffect( asset.ReadString() );
	}

	/// <summary>
	/// Loads what the scene draws from the graphics file (layers, objects), takes the shaders in use
	/// and starts the scene's song unless it is already the one playing.
	/// </summary>
	public void __53( )
	{
		Asset asset = G.OpenAsset( G.GraphicsFile );
		if( _448 != null )
			_448.LoadContent( asset );
		for( int j = 0; j < _453.Length; j ++ )
			if( _453[j] != null )
				_453[j].LoadContent( asset );
		for( int j = 0; j < _452.Length; j ++ )
			if( _452[j] != null )
				_452[j].LoadContent( asset );
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__53( asset );
		asset.Close();

		if( _488 != null )
			_488.LoadContent();
		if( _490 != null )
			_490.LoadContent();
		for( int j = 0; j < _489.Length; j ++ )
			if( _489[j] != null )
				_489[j].LoadContent();
		for( int j = 0; j < _491.Length; j ++ )
			if( _491[j] != null )
				_491[j].LoadContent();
		m_loaded = true;

		SortByDepth();

		if( _279 != string.Empty && ( !G.Game.IsMusicPlaying() || G.Compare( G.Game.m_playingMusic._290, _279 ) != 0 ) )
			G.Game.PlayMusic( _279 );
	}

	/// <summary>
	/// Unloads what __53 loaded. Objects that the next scene also holds keep their shared data
	/// (SceneObj.__54, Obj.__54); the layers stay when the next scene is this one.
	/// </summary>
	public void __54( Scene nextScene )
	{
		if( m_loaded == false )
			return;
		m_loaded = false;
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__54( nextScene );
		if( nextScene != this )
		{
			if( _448 != null )
				_448.UnloadContent();
			for( int j = 0; j < _453.Length; j ++ )
				if( _453[j] != null )
					_453[j].UnloadContent();
			for( int j = 0; j < _452.Length; j ++ )
				if( _452[j] != null )
					_452[j].UnloadContent();
		}
		if( _488 != null )
			_488.UnloadContent();
		if( _490 != null )
			_490.UnloadContent();
		for( int j = 0; j < _489.Length; j ++ )
			if( _489[j] != null )
				_489[j].UnloadContent();
		for( int j = 0; j < _491.Length; j ++ )
			if( _491[j] != null )
				_491[j].UnloadContent();
	}

	/// <summary>
	/// One frame of the current scene: its objects, the frame event (14), the delays, the mask
	/// fades, the tracking shot, then the camera following the active player when its scrolling is
	/// on. An event that leaves the scene ends the frame here.
	/// </summary>
	public void __28( )
	{
		float elapsed = G.Game.m_deltaTime;

		for( int i = 0; i < _215.Length; i ++ )
		{
			_215[i].__289();
			if( G.Game.GetCurrentScene() != this )
				return;
		}
		_458.__289();
		SortByDepth();

		if( _461 )
		{
			__219( EVENT_FRAME, _1, string.Empty, false, false, null );
			if( G.Game.GetCurrentScene() != this )
				return;
		}

		// Only the delays queued before this frame are counted down, so one queued by a script run
		// here waits for the next frame.
		int count = _487.Count;
		// A script that loads a save resets the scene and empties the list.
		for( int i = 0; i < count && i < _487.Count; )
		{
			Delay delay = _487[i];
			delay.m_time -= elapsed;
			if( delay.m_time > 0f )
			{
				i ++;
				continue;
			}
			_487.RemoveAt( i );
			count --;
			if( delay._55 == 1 )
				__219( EVENT_DELAY, delay._290, string.Empty, false, false, null );
			else if( delay._55 == 2 )
			{
				Goal goal = __253( delay._290 );
				if( goal != null && goal.StateIndex == delay._496 )
					goal.SetState( delay._497 );
			}
			if( G.Game.GetCurrentScene() != this )
				return;
		}

		for( int j = 0; j < 4; j ++ )
		{
			if( _492[j] == 0f )
				continue;
			_493[j] += elapsed;
			if( _493[j] >= _494[j] )
			{
				// A mask fading out stays shown until its fade is over.
				if( _492[j] < 0f )
					_452[j].SetVisible( false );
				_492[j] = 0f;
			}
		}

		if( _473 )
		{
			_480 += elapsed;
			__269();
		}
		else
		{
			Player player = G.Game.GetCurrentPlayer();
			if( player != null && player._420 && player._422 != null && player._422._529 == this )
			{
				// The player is kept in the middle third of the screen.
				int x = player._422.__287();
				int screenX = __264( x );
				int left = G.Game.m_viewRect.width / 3;
				int right = G.Game.m_viewRect.width - left;
				if( screenX < left )
					_347 = ClampScroll( ScrollFor( x, left, m_zoom ), m_zoom );
				else if( screenX > right )
					_347 = ClampScroll( ScrollFor( x, right, m_zoom ), m_zoom );
			}
		}
	}

	/// <summary>
	/// Draws the scene: far layers (scrolled at m_farSpeeds), the background, the objects by depth,
	/// the alpha objects, the mask layers (scrolled at m_maskSpeeds, at their opacity and fade), the
	/// mask objects; then the post shader over all of it, then the zoom.
	/// </summary>
	public void __29( )
	{
		G.ClearFrame();
		for( int j = 0; j < _453.Length; j ++ )
		{
			BackgroundSprite far = _453[j];
			if( far == null || far.m_visible == false )
				continue;
			G.Device.Draw( far, new Rectangle( -(int)( _347 * m_farSpeeds[j] ), 0, far.m_width, far.m_height ), _491[j] );
		}
		if( _448 != null && _448.m_visible )
			G.Device.Draw( _448, new Rectangle( -_347, 0, _448.m_width, _448.m_height ), _490 );

		for( int i = 0; i < _484.Length; i ++ )
		{
			if( _484[i]._534 == BLENDMODE.ALPHA || _484[i]._535 )
				continue;
			_484[i].__29();
		}
		for( int i = 0; i < _485.Length; i ++ )
		{
			if( _485[i]._535 )
				continue;
			_485[i].__29();
		}

		for( int j = 0; j < _452.Length; j ++ )
		{
			BackgroundSprite mask = _452[j];
			if( mask == null || mask.m_visible == false )
				continue;
			float opacity = _495[j];
			if( _492[j] != 0f )
			{
				float t = _494[j] > 0f ? G.Clamp( _493[j] / _494[j] ) : 1f;
				opacity *= _492[j] > 0f ? t : 1f - t;
			}
			Rectangle rc = new Rectangle( -(int)( _347 * m_maskSpeeds[j] ), 0, mask.m_width, mask.m_height );
			if( _489[j] != null || opacity == 1f )
				G.Device.Draw( mask, rc, _489[j] );
			else
				DrawLayer( mask, rc, opacity );
		}
		for( int i = 0; i < _486.Length; i ++ )
			_486[i].__29();

		if( _488 != null )
		{
			RenderTexture before = G.GetFrameTexture();
			RenderTexture frame = G.SetRenderTarget( before );
			G.ClearFrame();
			G.Device.DrawFull( frame, _488 );
			G.ReleaseFrameTexture( frame );
		}

		if( m_zoom != 1f )
		{
			int width = (int)( G.Game.m_viewRect.width * m_zoom );
			int height = (int)( G.Game.m_viewRect.height * m_zoom );
			Rectangle zoomed = new Rectangle( ( G.Game.m_viewRect.width - width ) / 2, ( G.Game.m_viewRect.height - height ) / 2, width, height );
			RenderTexture before = G.GetFrameTexture();
			RenderTexture frame = G.SetRenderTarget( before );
			G.ClearFrame();
			G.OpaqueMaterial.mainTexture = frame;
			G.Device.Draw( G.OpaqueMaterial, zoomed, 1.0f );
			G.OpaqueMaterial.mainTexture = null;
			G.ReleaseFrameTexture( frame );
		}
	}

	/// <summary>
	/// What is drawn over the zoomed scene: the mark of the walk asked, while the active player walks
	/// to it, and what the scene's objects say.
	/// </summary>
	public void __285( )
	{
		if( m_walkMarked )
		{
			Player player = G.Game.GetCurrentPlayer();
			if( player == null || player._422 == null || player._422._529 != this || player._422._587 == 0 )
				m_walkMarked = false;
			else if( G.Game.m_walkMarkSprite != null )
			{
				int x = __264( m_walkX / 16 * 16 );
				int y = __265( m_walkY / 16 * 16 );
				int size = (int)( 16 * m_zoom );
				G.Device.Draw( G.Game.m_walkMarkSprite.m_material, new Rectangle( x, y, size, size ), 1f );
			}
		}
		for( int i = 0; i < _215.Length; i ++ )
			_215[i].__320();
		_458.__320();
	}

	/// <summary>
	/// World x to view x; with scroll false the x is taken as fixed on the view (mask objects).
	/// </summary>
	public int __258( int x, bool scroll )
	{
		return scroll ? x - _347 : x;
	}

	/// <summary>
	/// World y to view y: the view does not scroll vertically.
	/// </summary>
	public int __259( int y )
	{
		return y;
	}

	/// <summary>
	/// View y to world y, kept within the scene.
	/// </summary>
	public int __262( int y )
	{
		return Within( y, _17 - 1 );
	}

	/// <summary>
	/// A view point to the world, kept within the scene.
	/// </summary>
	public void __263( ref Point point )
	{
		point.x = Within( point.x + _347, _16 - 1 );
		point.y = __262( point.y );
	}

	public int __264( int x )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		return (int)( centre + ( x - _347 - centre ) * m_zoom );
	}

	public int __265( int y )
	{
		float centre = G.Game.m_viewRect.height / 2f;
		return (int)( centre + ( y - centre ) * m_zoom );
	}

	public int __266( int x )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		return (int)( centre + ( x - centre ) / m_zoom ) + _347;
	}

	public int __267( int y )
	{
		float centre = G.Game.m_viewRect.height / 2f;
		return (int)( centre + ( y - centre ) / m_zoom );
	}

	/// <summary>
	/// Scrolls so that world x is at the left edge of the screen (left) or at its right edge.
	/// </summary>
	public void __270( int x, bool left )
	{
		_347 = ClampScroll( ScrollFor( x, left ? 0 : G.Game.m_viewRect.width, m_zoom ), m_zoom );
	}

	/// <summary>
	/// The scroll that centres world x on the screen, within the scene; applied when apply is set.
	/// </summary>
	public int __273( int x, bool apply )
	{
		int scroll = ClampScroll( ScrollFor( x, G.Game.m_viewRect.width / 2, m_zoom ), m_zoom );
		if( apply )
			_347 = scroll;
		return scroll;
	}

	/// <summary>
	/// Centres the camera on the active player's object when it is here and its scrolling is on.
	/// </summary>
	public void __271( )
	{
		Player player = G.Game.GetCurrentPlayer();
		if( player == null || player._420 == false || player._422 == null || player._422._529 != this )
			return;
		__273( player._422.__287(), true );
	}

	/// <summary>
	/// True when the view span from x, width wide, shows nowhere on the screen.
	/// </summary>
	public bool __274( int x, int width )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		float half = centre / m_zoom;
		return x + width < centre - half || x > centre + half;
	}

	/// <summary>
	/// Runs the tracking shot at its time _480: the camera goes, eased, from scroll _474 and zoom
	/// _476 to the scroll that centres the object _481 at zoom _477. When its duration _479 is over,
	/// the shot ends and fires its event with its name _478.
	/// </summary>
	public void __269( )
	{
		float t = _479 > 0f ? G.Clamp( _480 / _479 ) : 1f;
		float eased = G.Ease( t, 0f, 1f, true, true );
		_475 = ClampScroll( ScrollFor( _481.__287(), G.Game.m_viewRect.width / 2, _477 ), _477 );
		m_zoom = G.Lerp( eased, _476, _477 );
		_347 = ClampScroll( (int)G.Lerp( eased, _474, _475 ), m_zoom );
		if( t < 1f )
			return;
		_473 = false;
		_481 = null;
		__219( EVENT_TRACKING_SHOT, _478, string.Empty, false, false, null );
	}

	/// <summary>
	/// The view has a new size (Game.ApplyResolution): the scroll is kept within the scene.
	/// </summary>
	public void __129( )
	{
		_347 = ClampScroll( _347, m_zoom );
	}

	/// <summary>
	/// Once the scene is entered and its enter events ran: objects take their depth order and the
	/// camera is centred on the active player's object, whether or not its scrolling is on.
	/// </summary>
	public void __281( )
	{
		SortByDepth();
		Player player = G.Game.GetCurrentPlayer();
		if( player != null && player._422 != null && player._422._529 == this )
			__273( player._422.__287(), true );
	}

	/// <summary>
	/// Marks where a walk on the floor was asked (world pixels).
	/// </summary>
	public void __275( int x, int y )
	{
		m_walkMarked = true;
		m_walkX = x;
		m_walkY = y;
	}

	public SceneObj __158( Obj obj )
	{
		for( int i = 0; i < _215.Length; i ++ )
			if( _215[i]._397 == obj )
				return _215[i];
		return null;
	}

	public SceneObj __158( string name )
	{
		if( name == string.Empty )
			return null;
		for( int i = 0; i < _215.Length; i ++ )
			if( G.Compare( _215[i]._397._1, name ) == 0 )
				return _215[i];
		return null;
	}

	public SceneDoor __251( string name )
	{
		for( int i = 0; i < _460.Length; i ++ )
			if( G.Compare( _460[i]._290, name ) == 0 )
				return _460[i];
		return null;
	}

	public SceneLabel __252( string name )
	{
		for( int i = 0; i < _459.Length; i ++ )
			if( G.Compare( _459[i]._290, name ) == 0 )
				return _459[i];
		return null;
	}

	public Goal __253( string name )
	{
		for( int i = 0; i < _462.Length; i ++ )
			if( G.Compare( _462[i].Name, name ) == 0 )
				return _462[i];
		return null;
	}

	/// <summary>
	/// The object drawn on top at a view point: its current frame shown and its rectangle holding
	/// the point. With ignorePlayer the active player's object does not count.
	/// </summary>
	public SceneObj __254( int x, int y, bool ignorePlayer )
	{
		Player player = G.Game.GetCurrentPlayer();
		SceneObj skip = ignorePlayer && player != null ? player._422 : null;
		for( int i = _486.Length - 1; i >= 0; i -- )
			if( _486[i] != skip && Covers( _486[i], x, y ) )
				return _486[i];
		for( int i = _485.Length - 1; i >= 0; i -- )
			if( _485[i]._535 == false && _485[i] != skip && Covers( _485[i], x, y ) )
				return _485[i];
		for( int i = _484.Length - 1; i >= 0; i -- )
		{
			SceneObj so = _484[i];
			if( so._534 == BLENDMODE.ALPHA || so._535 || so == skip )
				continue;
			if( Covers( so, x, y ) )
				return so;
		}
		return null;
	}

	/// <summary>
	/// The sub-object of an object under a view point, by the current frame's rectangles (m_subObjRects, in
	/// the object's frame space as the frame's own _408).
	/// </summary>
	public SubObj __255( SceneObj sceneObj, int x, int y )
	{
		Frame frame = sceneObj.__299();
		if( frame == null )
			return null;
		int viewX = __258( sceneObj.__287(), !sceneObj._535 );
		int viewY = __259( sceneObj.__288() );
		float scale = sceneObj._68;
		for( int s = 0; s < frame.m_subObjRects.Length; s ++ )
		{
			Rectangle r = frame.m_subObjRects[s];
			Rectangle rc = new Rectangle(
				viewX + (int)Mathf.Round( ( r.x - sceneObj._397._373 ) * scale ),
				viewY + (int)Mathf.Round( ( r.y - sceneObj._397._374 ) * scale ),
				(int)Mathf.Round( r.width * scale ),
				(int)Mathf.Round( r.height * scale ) );
			if( rc.Contains( x, y ) )
				return sceneObj._397._393[s];
		}
		return null;
	}

	/// <summary>
	/// The label at a view point among those drawn over objects (tag) or the others.
	/// </summary>
	public SceneLabel __256( int x, int y, bool tag )
	{
		int worldX = x + _347;
		for( int i = 0; i < _459.Length; i ++ )
		{
			SceneLabel label = _459[i];
			if( label._530 != tag )
				continue;
			if( new Rectangle( label._297, label._298, label._16, label._17 ).Contains( worldX, y ) )
				return label;
		}
		return null;
	}

	public SceneDoor __257( int x, int y )
	{
		int worldX = x + _347;
		for( int i = 0; i < _460.Length; i ++ )
		{
			SceneDoor door = _460[i];
			if( new Rectangle( door._297, door._298, door._16, door._17 ).Contains( worldX, y ) )
				return door;
		}
		return null;
	}

	/// <summary>
	/// Fires the scene's events as Obj.__219 does; a Variable given receives each script's result.
	/// </summary>
	public bool __219( int type, string param1, string param2, bool alreadyFound, bool twice, Variable variable )
	{
		bool found = false;
		for( int i = 0; i < _394.Length; i ++ )
		{
			if( _394[i]._55 == type && _394[i]._631 == param1 && _394[i]._632 == param2 )
			{
				found = true;
				Run( _394[i], variable );
			}
		}
		// For type 5 with twice set, the pair also matches in reversed order.
		if( twice && type == 5 )
		{
			for( int i = 0; i < _394.Length; i ++ )
			{
				if( _394[i]._55 == type && _394[i]._631 == param2 && _394[i]._632 == param1 )
				{
					found = true;
					Run( _394[i], variable );
				}
			}
		}
		if( found == false && alreadyFound == false )
		{
			for( int i = 0; i < _394.Length; i ++ )
			{
				if( _394[i]._55 == type && _394[i]._631 == param1 && _394[i]._632 == "*" )
				{
					found = true;
					Run( _394[i], variable );
				}
			}
			if( found == false )
			{
				for( int i = 0; i < _394.Length; i ++ )
				{
					if( _394[i]._55 == type && _394[i]._631 == "*" && _394[i]._632 == "*" )
					{
						found = true;
						Run( _394[i], variable );
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Fires every click event (22) of the scene; true if any fired.
	/// </summary>
	public bool __233( )
	{
		bool found = false;
		for( int i = 0; i < _394.Length; i ++ )
		{
			if( _394[i]._55 != EVENT_CLICK )
				continue;
			_394[i]._50.__323();
			found = true;
		}
		return found;
	}

	// A label acted on.
	public void __276( SceneLabel label )
	{
		__219( EVENT_LABEL, label._290, string.Empty, false, false, null );
	}

	// An item used on a label.
	public void __277( Obj obj, SceneLabel label )
	{
		__219( EVENT_LABEL_USE, obj._1, label._290, false, false, null );
	}

	// A door taken.
	public void __278( SceneDoor door )
	{
		__219( EVENT_DOOR, door._290, string.Empty, false, false, null );
	}

	// An object reached its post.
	public void __279( Obj obj, string post )
	{
		__219( EVENT_POST, obj._1, post, false, false, null );
	}

	// A goal of the scene is about to change state (or has stopped).
	public void __194( Goal goal )
	{
		__219( EVENT_GOAL, goal.Name, string.Empty, false, false, null );
	}

	private void Run( UserEvent userEvent, Variable variable )
	{
		int result = userEvent._50.__323();
		if( variable != null )
			variable._633 = result.ToString();
	}

	// A value kept between 0 and most.
	private int Within( int value, int most )
	{
		if( value > most )
			return most;
		if( value < 0 )
			return 0;
		return value;
	}

	private bool Covers( SceneObj sceneObj, int x, int y )
	{
		if( sceneObj._545 != 1 || sceneObj._397._384 )
			return false;
		Frame frame = sceneObj.__299();
		if( frame == null || frame.m_sprite == null )
			return false;
		return sceneObj._408.Contains( x, y );
	}

	// _484 is every object ordered by depth: its y (the placed one for a fixed depth) plus its
	// height _532; equal depths keep the scene's order.
	private void SortByDepth( )
	{
		for( int i = 0; i < _215.Length; i ++ )
		{
			SceneObj so = _215[i];
			int depth = Depth( so );
			int j = i - 1;
			while( j >= 0 && Depth( _484[j] ) > depth )
			{
				_484[j + 1] = _484[j];
				j --;
			}
			_484[j + 1] = so;
		}
	}

	private int Depth( SceneObj sceneObj )
	{
		return ( sceneObj._533 ? sceneObj._298 : sceneObj.__288() ) + sceneObj._532;
	}

	// The scroll that puts world x at screen x at the given zoom.
	private int ScrollFor( int x, int screenX, float zoom )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		return (int)( x - centre - ( screenX - centre ) / zoom );
	}

	// Keeps the scene filling the screen at the given zoom; a scene narrower than the screen stays at
	// the left.
	private int ClampScroll( int scroll, float zoom )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		int most = (int)( _16 - centre - centre / zoom );
		int least = (int)( centre / zoom - centre );
		if( scroll > most )
			scroll = most;
		if( scroll < least )
			scroll = least;
		return scroll;
	}

	// A layer at an opacity, page by page as GraphicsDevice draws a BackgroundSprite.
	private void DrawLayer( BackgroundSprite sprite, Rectangle rc, float opacity )
	{
		if( sprite.m_rows == 0 )
		{
			G.Device.Draw( sprite.m_sprites[0].m_material, rc, opacity );
			return;
		}
		int tileWidth = 1024 * rc.width / sprite.m_width;
		int tileHeight = 1024 * rc.height / sprite.m_height;
		for( int i = 0; i < sprite.m_rows; i ++ )
		{
			for( int j = 0; j < sprite.m_columns; j ++ )
			{
				Rectangle page = new Rectangle( rc.x + j * tileWidth, rc.y + i * tileHeight, tileWidth, tileHeight );
				G.Device.Draw( sprite.m_sprites[i * sprite.m_columns + j].m_material, page, opacity );
			}
		}
	}
}
