using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A place of the game: a background m_background of m_width x m_height pixels over a grid of m_gridColumns x m_gridRows cells,
/// far layers behind it, its objects, mask layers in front, labels, doors, events and goals.
///
/// Three spaces: the world (scene pixels), the view (the world scrolled by m_scroll, which objects are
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

	public string m_uid;
	public int m_width;
	public int m_height;
	public SceneObj[] m_objs;
	public string m_music;
	// Horizontal scroll in pixels: view x = world x - m_scroll.
	public int m_scroll;
	public UserEvent[] m_events;
	// Left out of saves.
	public bool m_isExcludedFromSaves;
	public BackgroundSprite m_background;
	// Whether the background and the far and mask layers are shown on a new game.
	public bool m_isBackgroundShownAtStart;
	public bool[] m_farLayersShownAtStart = new bool[2];
	public bool[] m_maskLayersShownAtStart = new bool[4];
	public BackgroundSprite[] m_maskLayers = new BackgroundSprite[4];
	public BackgroundSprite[] m_farLayers = new BackgroundSprite[2];
	// Default shaders: post (whole scene), mask layers, background, far layers.
	public Effect m_defaultPostEffect;
	public Effect[] m_defaultMaskEffects = new Effect[4];
	public Effect m_defaultBackgroundEffect;
	public Effect[] m_defaultFarEffects = new Effect[2];
	// Speaks for the scene itself (no Obj).
	public SceneObj m_speaker;
	public SceneLabel[] m_labels;
	public SceneDoor[] m_doors;
	// The scene has an event of type 14, fired every frame.
	public bool m_hasFrameEvent;
	public Goal[] m_goals;
	public int m_gridColumns;
	public int m_gridRows;
	// Tracking shot: on, scroll and zoom from and to, its name, duration, time spent, the object.
	public bool m_isTrackingShot;
	public int m_trackingScrollFrom;
	public int m_trackingScrollTo;
	public float m_trackingZoomFrom;
	public float m_trackingZoomTo;
	public string m_trackingShotName = string.Empty;
	public float m_trackingShotDuration;
	public float m_trackingShotElapsed;
	public SceneObj m_trackingShotTarget;
	// Set by setActiveField.
	public int m_activeFieldIndex = -1;
	public int m_activeFieldSize = 16;
	// Objects by depth, the alpha objects and the mask objects.
	public SceneObj[] m_objsByDepth;
	public SceneObj[] m_alphaObjs;
	public SceneObj[] m_maskObjs;
	public List<Delay> m_delays = new List<Delay>();
	// Shaders in use: post, mask layers, background, far layers.
	public Effect m_postEffect;
	public Effect[] m_maskEffects = new Effect[4];
	public Effect m_backgroundEffect;
	public Effect[] m_farEffects = new Effect[2];
	// Mask layer fades: direction (1 in, -1 out, 0 none), time spent, duration; then opacity.
	public float[] m_maskFadeDirections = new float[4];
	public float[] m_maskFadeElapsed = new float[4];
	public float[] m_maskFadeDurations = new float[4];
	public float[] m_maskOpacities = new float[4] { 1f, 1f, 1f, 1f };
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
	public void Reset( )
	{
		UnloadContent( null );
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].Reset();
		m_speaker.Reset();
		for( int i = 0; i < m_goals.Length; i ++ )
			m_goals[i].Reset();

		if( m_background != null )
			m_background.SetVisible( m_isBackgroundShownAtStart );
		for( int j = 0; j < m_farLayers.Length; j ++ )
			if( m_farLayers[j] != null )
				m_farLayers[j].SetVisible( m_farLayersShownAtStart[j] );
		for( int j = 0; j < m_maskLayers.Length; j ++ )
			if( m_maskLayers[j] != null )
				m_maskLayers[j].SetVisible( m_maskLayersShownAtStart[j] );

		m_postEffect = m_defaultPostEffect;
		m_backgroundEffect = m_defaultBackgroundEffect;
		for( int j = 0; j < m_maskEffects.Length; j ++ )
			m_maskEffects[j] = m_defaultMaskEffects[j];
		for( int j = 0; j < m_farEffects.Length; j ++ )
			m_farEffects[j] = m_defaultFarEffects[j];

		for( int j = 0; j < 4; j ++ )
		{
			m_maskFadeDirections[j] = 0f;
			m_maskFadeElapsed[j] = 0f;
			m_maskFadeDurations[j] = 0f;
			m_maskOpacities[j] = 1f;
		}
		m_delays.Clear();

		m_scroll = 0;
		m_zoom = 1f;
		m_isTrackingShot = false;
		m_trackingScrollFrom = 0;
		m_trackingScrollTo = 0;
		m_trackingZoomFrom = 1f;
		m_trackingZoomTo = 1f;
		m_trackingShotName = string.Empty;
		m_trackingShotDuration = 0f;
		m_trackingShotElapsed = 0f;
		m_trackingShotTarget = null;
		m_activeFieldIndex = -1;
		m_activeFieldSize = 16;
		m_walkMarked = false;
	}

	/// <summary>
	/// Objects, goal states, shown layers (background, far, mask) and shaders (post, background,
	/// masks, far), in the order Restore reads them.
	/// </summary>
	public void Save( Stream stream )
	{
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].Save( stream );
		for( int i = 0; i < m_goals.Length; i ++ )
			G.WriteString( stream, m_goals[i].GetStateName() );

		G.WriteBool( stream, m_background != null && m_background.m_visible );
		for( int j = 0; j < m_farLayers.Length; j ++ )
			G.WriteBool( stream, m_farLayers[j] != null && m_farLayers[j].m_visible );
		for( int j = 0; j < m_maskLayers.Length; j ++ )
			G.WriteBool( stream, m_maskLayers[j] != null && m_maskLayers[j].m_visible );

		G.WriteString( stream, m_postEffect == null ? string.Empty : m_postEffect.m_uid );
		G.WriteString( stream, m_backgroundEffect == null ? string.Empty : m_backgroundEffect.m_uid );
		for( int j = 0; j < m_maskEffects.Length; j ++ )
			G.WriteString( stream, m_maskEffects[j] == null ? string.Empty : m_maskEffects[j].m_uid );
		for( int j = 0; j < m_farEffects.Length; j ++ )
			G.WriteString( stream, m_farEffects[j] == null ? string.Empty : m_farEffects[j].m_uid );
	}

	/// <summary>
	/// Reads what Save wrote. The scene is not loaded at this point (Game.Restore reset everything), so
	/// the shaders are only chosen here and taken by LoadContent.
	/// </summary>
	public void Restore( Asset asset )
	{
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].Restore( asset );
		for( int i = 0; i < m_goals.Length; i ++ )
			m_goals[i].StateIndex = m_goals[i].FindState( asset.ReadString() );

		bool shown = asset.ReadBool();
		if( m_background != null )
			m_background.SetVisible( shown );
		for( int j = 0; j < m_farLayers.Length; j ++ )
		{
			shown = asset.ReadBool();
			if( m_farLayers[j] != null )
				m_farLayers[j].SetVisible( shown );
		}
		for( int j = 0; j < m_maskLayers.Length; j ++ )
		{
			shown = asset.ReadBool();
			if( m_maskLayers[j] != null )
				m_maskLayers[j].SetVisible( shown );
		}

		m_postEffect = G.Game.FindEffect( asset.ReadString() );
		m_backgroundEffect = G.Game.FindEffect( asset.ReadString() );
		for( int j = 0; j < m_maskEffects.Length; j ++ )
			m_maskEffects[j] = G.Game.FindEffect( asset.ReadString() );
		for( int j = 0; j < m_farEffects.Length; j ++ )
			m_farEffects[j] = G.Game.FindEffect( asset.ReadString() );
	}

	/// <summary>
	/// Loads what the scene draws from the graphics file (layers, objects), takes the shaders in use
	/// and starts the scene's song unless it is already the one playing.
	/// </summary>
	public void LoadContent( )
	{
		Asset asset = G.OpenAsset( G.GraphicsFile );
		if( m_background != null )
			m_background.LoadContent( asset );
		for( int j = 0; j < m_farLayers.Length; j ++ )
			if( m_farLayers[j] != null )
				m_farLayers[j].LoadContent( asset );
		for( int j = 0; j < m_maskLayers.Length; j ++ )
			if( m_maskLayers[j] != null )
				m_maskLayers[j].LoadContent( asset );
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].LoadContent( asset );
		asset.Close();

		if( m_postEffect != null )
			m_postEffect.LoadContent();
		if( m_backgroundEffect != null )
			m_backgroundEffect.LoadContent();
		for( int j = 0; j < m_maskEffects.Length; j ++ )
			if( m_maskEffects[j] != null )
				m_maskEffects[j].LoadContent();
		for( int j = 0; j < m_farEffects.Length; j ++ )
			if( m_farEffects[j] != null )
				m_farEffects[j].LoadContent();
		m_loaded = true;

		SortByDepth();

		if( m_music != string.Empty && ( !G.Game.IsMusicPlaying() || G.Compare( G.Game.m_playingMusic.m_name, m_music ) != 0 ) )
			G.Game.PlayMusic( m_music );
	}

	/// <summary>
	/// Unloads what LoadContent loaded. Objects that the next scene also holds keep their shared data
	/// (SceneObj.UnloadContent, Obj.UnloadContent); the layers stay when the next scene is this one.
	/// </summary>
	public void UnloadContent( Scene nextScene )
	{
		if( m_loaded == false )
			return;
		m_loaded = false;
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].UnloadContent( nextScene );
		if( nextScene != this )
		{
			if( m_background != null )
				m_background.UnloadContent();
			for( int j = 0; j < m_farLayers.Length; j ++ )
				if( m_farLayers[j] != null )
					m_farLayers[j].UnloadContent();
			for( int j = 0; j < m_maskLayers.Length; j ++ )
				if( m_maskLayers[j] != null )
					m_maskLayers[j].UnloadContent();
		}
		if( m_postEffect != null )
			m_postEffect.UnloadContent();
		if( m_backgroundEffect != null )
			m_backgroundEffect.UnloadContent();
		for( int j = 0; j < m_maskEffects.Length; j ++ )
			if( m_maskEffects[j] != null )
				m_maskEffects[j].UnloadContent();
		for( int j = 0; j < m_farEffects.Length; j ++ )
			if( m_farEffects[j] != null )
				m_farEffects[j].UnloadContent();
	}

	/// <summary>
	/// One frame of the current scene: its objects, the frame event (14), the delays, the mask
	/// fades, the tracking shot, then the camera following the active player when its scrolling is
	/// on. An event that leaves the scene ends the frame here.
	/// </summary>
	public void Update( )
	{
		float elapsed = G.Game.m_deltaTime;

		for( int i = 0; i < m_objs.Length; i ++ )
		{
			m_objs[i].Update();
			if( G.Game.GetCurrentScene() != this )
				return;
		}
		m_speaker.Update();
		SortByDepth();

		if( m_hasFrameEvent )
		{
			FireEvent( EVENT_FRAME, m_uid, string.Empty, false, false, null );
			if( G.Game.GetCurrentScene() != this )
				return;
		}

		// Only the delays queued before this frame are counted down, so one queued by a script run
		// here waits for the next frame.
		int count = m_delays.Count;
		// A script that loads a save resets the scene and empties the list.
		for( int i = 0; i < count && i < m_delays.Count; )
		{
			Delay delay = m_delays[i];
			delay.m_time -= elapsed;
			if( delay.m_time > 0f )
			{
				i ++;
				continue;
			}
			m_delays.RemoveAt( i );
			count --;
			if( delay.m_type == 1 )
				FireEvent( EVENT_DELAY, delay.m_name, string.Empty, false, false, null );
			else if( delay.m_type == 2 )
			{
				Goal goal = FindGoal( delay.m_name );
				if( goal != null && goal.StateIndex == delay.m_fromState )
					goal.SetState( delay.m_toState );
			}
			if( G.Game.GetCurrentScene() != this )
				return;
		}

		for( int j = 0; j < 4; j ++ )
		{
			if( m_maskFadeDirections[j] == 0f )
				continue;
			m_maskFadeElapsed[j] += elapsed;
			if( m_maskFadeElapsed[j] >= m_maskFadeDurations[j] )
			{
				// A mask fading out stays shown until its fade is over.
				if( m_maskFadeDirections[j] < 0f )
					m_maskLayers[j].SetVisible( false );
				m_maskFadeDirections[j] = 0f;
			}
		}

		if( m_isTrackingShot )
		{
			m_trackingShotElapsed += elapsed;
			UpdateTrackingShot();
		}
		else
		{
			Player player = G.Game.GetCurrentPlayer();
			if( player != null && player.m_scrollingEnabled && player.m_sceneObj != null && player.m_sceneObj.m_scene == this )
			{
				// The player is kept in the middle third of the screen.
				int x = player.m_sceneObj.GetPixelX();
				int screenX = WorldToScreenX( x );
				int left = G.Game.m_viewRect.width / 3;
				int right = G.Game.m_viewRect.width - left;
				if( screenX < left )
					m_scroll = ClampScroll( ScrollFor( x, left, m_zoom ), m_zoom );
				else if( screenX > right )
					m_scroll = ClampScroll( ScrollFor( x, right, m_zoom ), m_zoom );
			}
		}
	}

	/// <summary>
	/// Draws the scene: far layers (scrolled at m_farSpeeds), the background, the objects by depth,
	/// the alpha objects, the mask layers (scrolled at m_maskSpeeds, at their opacity and fade), the
	/// mask objects; then the post shader over all of it, then the zoom.
	/// </summary>
	public void Draw( )
	{
		G.ClearFrame();
		for( int j = 0; j < m_farLayers.Length; j ++ )
		{
			BackgroundSprite far = m_farLayers[j];
			if( far == null || far.m_visible == false )
				continue;
			G.Device.Draw( far, new Rectangle( -(int)( m_scroll * m_farSpeeds[j] ), 0, far.m_width, far.m_height ), m_farEffects[j] );
		}
		if( m_background != null && m_background.m_visible )
			G.Device.Draw( m_background, new Rectangle( -m_scroll, 0, m_background.m_width, m_background.m_height ), m_backgroundEffect );

		for( int i = 0; i < m_objsByDepth.Length; i ++ )
		{
			if( m_objsByDepth[i].m_blendMode == BLENDMODE.ALPHA || m_objsByDepth[i].m_isScreenFixed )
				continue;
			m_objsByDepth[i].Draw();
		}
		for( int i = 0; i < m_alphaObjs.Length; i ++ )
		{
			if( m_alphaObjs[i].m_isScreenFixed )
				continue;
			m_alphaObjs[i].Draw();
		}

		for( int j = 0; j < m_maskLayers.Length; j ++ )
		{
			BackgroundSprite mask = m_maskLayers[j];
			if( mask == null || mask.m_visible == false )
				continue;
			float opacity = m_maskOpacities[j];
			if( m_maskFadeDirections[j] != 0f )
			{
				float t = m_maskFadeDurations[j] > 0f ? G.Clamp( m_maskFadeElapsed[j] / m_maskFadeDurations[j] ) : 1f;
				opacity *= m_maskFadeDirections[j] > 0f ? t : 1f - t;
			}
			Rectangle rc = new Rectangle( -(int)( m_scroll * m_maskSpeeds[j] ), 0, mask.m_width, mask.m_height );
			if( m_maskEffects[j] != null || opacity == 1f )
				G.Device.Draw( mask, rc, m_maskEffects[j] );
			else
				DrawLayer( mask, rc, opacity );
		}
		for( int i = 0; i < m_maskObjs.Length; i ++ )
			m_maskObjs[i].Draw();

		if( m_postEffect != null )
		{
			RenderTexture before = G.GetFrameTexture();
			RenderTexture frame = G.SetRenderTarget( before );
			G.ClearFrame();
			G.Device.DrawFull( frame, m_postEffect );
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
	public void DrawOverlay( )
	{
		if( m_walkMarked )
		{
			Player player = G.Game.GetCurrentPlayer();
			if( player == null || player.m_sceneObj == null || player.m_sceneObj.m_scene != this || player.m_sceneObj.m_walkState == 0 )
				m_walkMarked = false;
			else if( G.Game.m_walkMarkSprite != null )
			{
				int x = WorldToScreenX( m_walkX / 16 * 16 );
				int y = WorldToScreenY( m_walkY / 16 * 16 );
				int size = (int)( 16 * m_zoom );
				G.Device.Draw( G.Game.m_walkMarkSprite.m_material, new Rectangle( x, y, size, size ), 1f );
			}
		}
		for( int i = 0; i < m_objs.Length; i ++ )
			m_objs[i].DrawSpeech();
		m_speaker.DrawSpeech();
	}

	/// <summary>
	/// World x to view x; with scroll false the x is taken as fixed on the view (mask objects).
	/// </summary>
	public int WorldToViewX( int x, bool scroll )
	{
		return scroll ? x - m_scroll : x;
	}

	/// <summary>
	/// World y to view y: the view does not scroll vertically.
	/// </summary>
	public int WorldToViewY( int y )
	{
		return y;
	}

	/// <summary>
	/// View y to world y, kept within the scene.
	/// </summary>
	public int ViewToWorldY( int y )
	{
		return Within( y, m_height - 1 );
	}

	/// <summary>
	/// A view point to the world, kept within the scene.
	/// </summary>
	public void ViewToWorld( ref Point point )
	{
		point.x = Within( point.x + m_scroll, m_width - 1 );
		point.y = ViewToWorldY( point.y );
	}

	public int WorldToScreenX( int x )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		return (int)( centre + ( x - m_scroll - centre ) * m_zoom );
	}

	public int WorldToScreenY( int y )
	{
		float centre = G.Game.m_viewRect.height / 2f;
		return (int)( centre + ( y - centre ) * m_zoom );
	}

	public int ScreenToWorldX( int x )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		return (int)( centre + ( x - centre ) / m_zoom ) + m_scroll;
	}

	public int ScreenToWorldY( int y )
	{
		float centre = G.Game.m_viewRect.height / 2f;
		return (int)( centre + ( y - centre ) / m_zoom );
	}

	/// <summary>
	/// Scrolls so that world x is at the left edge of the screen (left) or at its right edge.
	/// </summary>
	public void ScrollToEdge( int x, bool left )
	{
		m_scroll = ClampScroll( ScrollFor( x, left ? 0 : G.Game.m_viewRect.width, m_zoom ), m_zoom );
	}

	/// <summary>
	/// The scroll that centres world x on the screen, within the scene; applied when apply is set.
	/// </summary>
	public int CentreScrollOn( int x, bool apply )
	{
		int scroll = ClampScroll( ScrollFor( x, G.Game.m_viewRect.width / 2, m_zoom ), m_zoom );
		if( apply )
			m_scroll = scroll;
		return scroll;
	}

	/// <summary>
	/// Centres the camera on the active player's object when it is here and its scrolling is on.
	/// </summary>
	public void CentreOnPlayer( )
	{
		Player player = G.Game.GetCurrentPlayer();
		if( player == null || player.m_scrollingEnabled == false || player.m_sceneObj == null || player.m_sceneObj.m_scene != this )
			return;
		CentreScrollOn( player.m_sceneObj.GetPixelX(), true );
	}

	/// <summary>
	/// True when the view span from x, width wide, shows nowhere on the screen.
	/// </summary>
	public bool IsOffScreen( int x, int width )
	{
		float centre = G.Game.m_viewRect.width / 2f;
		float half = centre / m_zoom;
		return x + width < centre - half || x > centre + half;
	}

	/// <summary>
	/// Runs the tracking shot at its time m_trackingShotElapsed: the camera goes, eased, from scroll m_trackingScrollFrom and zoom
	/// m_trackingZoomFrom to the scroll that centres the object m_trackingShotTarget at zoom m_trackingZoomTo. When its duration m_trackingShotDuration is over,
	/// the shot ends and fires its event with its name m_trackingShotName.
	/// </summary>
	public void UpdateTrackingShot( )
	{
		float t = m_trackingShotDuration > 0f ? G.Clamp( m_trackingShotElapsed / m_trackingShotDuration ) : 1f;
		float eased = G.Ease( t, 0f, 1f, true, true );
		m_trackingScrollTo = ClampScroll( ScrollFor( m_trackingShotTarget.GetPixelX(), G.Game.m_viewRect.width / 2, m_trackingZoomTo ), m_trackingZoomTo );
		m_zoom = G.Lerp( eased, m_trackingZoomFrom, m_trackingZoomTo );
		m_scroll = ClampScroll( (int)G.Lerp( eased, m_trackingScrollFrom, m_trackingScrollTo ), m_zoom );
		if( t < 1f )
			return;
		m_isTrackingShot = false;
		m_trackingShotTarget = null;
		FireEvent( EVENT_TRACKING_SHOT, m_trackingShotName, string.Empty, false, false, null );
	}

	/// <summary>
	/// The view has a new size (Game.ApplyResolution): the scroll is kept within the scene.
	/// </summary>
	public void ResizeView( )
	{
		m_scroll = ClampScroll( m_scroll, m_zoom );
	}

	/// <summary>
	/// Once the scene is entered and its enter events ran: objects take their depth order and the
	/// camera is centred on the active player's object, whether or not its scrolling is on.
	/// </summary>
	public void FinishEntering( )
	{
		SortByDepth();
		Player player = G.Game.GetCurrentPlayer();
		if( player != null && player.m_sceneObj != null && player.m_sceneObj.m_scene == this )
			CentreScrollOn( player.m_sceneObj.GetPixelX(), true );
	}

	/// <summary>
	/// Marks where a walk on the floor was asked (world pixels).
	/// </summary>
	public void MarkWalk( int x, int y )
	{
		m_walkMarked = true;
		m_walkX = x;
		m_walkY = y;
	}

	public SceneObj FindSceneObj( Obj obj )
	{
		for( int i = 0; i < m_objs.Length; i ++ )
			if( m_objs[i].m_obj == obj )
				return m_objs[i];
		return null;
	}

	public SceneObj FindSceneObj( string name )
	{
		if( name == string.Empty )
			return null;
		for( int i = 0; i < m_objs.Length; i ++ )
			if( G.Compare( m_objs[i].m_obj.m_uid, name ) == 0 )
				return m_objs[i];
		return null;
	}

	public SceneDoor FindDoor( string name )
	{
		for( int i = 0; i < m_doors.Length; i ++ )
			if( G.Compare( m_doors[i].m_name, name ) == 0 )
				return m_doors[i];
		return null;
	}

	public SceneLabel FindLabel( string name )
	{
		for( int i = 0; i < m_labels.Length; i ++ )
			if( G.Compare( m_labels[i].m_name, name ) == 0 )
				return m_labels[i];
		return null;
	}

	public Goal FindGoal( string name )
	{
		for( int i = 0; i < m_goals.Length; i ++ )
			if( G.Compare( m_goals[i].Name, name ) == 0 )
				return m_goals[i];
		return null;
	}

	/// <summary>
	/// The object drawn on top at a view point: its current frame shown and its rectangle holding
	/// the point. With ignorePlayer the active player's object does not count.
	/// </summary>
	public SceneObj FindSceneObjAt( int x, int y, bool ignorePlayer )
	{
		Player player = G.Game.GetCurrentPlayer();
		SceneObj skip = ignorePlayer && player != null ? player.m_sceneObj : null;
		for( int i = m_maskObjs.Length - 1; i >= 0; i -- )
			if( m_maskObjs[i] != skip && Covers( m_maskObjs[i], x, y ) )
				return m_maskObjs[i];
		for( int i = m_alphaObjs.Length - 1; i >= 0; i -- )
			if( m_alphaObjs[i].m_isScreenFixed == false && m_alphaObjs[i] != skip && Covers( m_alphaObjs[i], x, y ) )
				return m_alphaObjs[i];
		for( int i = m_objsByDepth.Length - 1; i >= 0; i -- )
		{
			SceneObj so = m_objsByDepth[i];
			if( so.m_blendMode == BLENDMODE.ALPHA || so.m_isScreenFixed || so == skip )
				continue;
			if( Covers( so, x, y ) )
				return so;
		}
		return null;
	}

	/// <summary>
	/// The sub-object of an object under a view point, by the current frame's rectangles (m_subObjRects, in
	/// the object's frame space as the frame's own m_rect).
	/// </summary>
	public SubObj FindSubObjAt( SceneObj sceneObj, int x, int y )
	{
		Frame frame = sceneObj.GetFrame();
		if( frame == null )
			return null;
		int viewX = WorldToViewX( sceneObj.GetPixelX(), !sceneObj.m_isScreenFixed );
		int viewY = WorldToViewY( sceneObj.GetPixelY() );
		float scale = sceneObj.m_scale;
		for( int s = 0; s < frame.m_subObjRects.Length; s ++ )
		{
			Rectangle r = frame.m_subObjRects[s];
			Rectangle rc = new Rectangle(
				viewX + (int)Mathf.Round( ( r.x - sceneObj.m_obj.m_boxX ) * scale ),
				viewY + (int)Mathf.Round( ( r.y - sceneObj.m_obj.m_boxY ) * scale ),
				(int)Mathf.Round( r.width * scale ),
				(int)Mathf.Round( r.height * scale ) );
			if( rc.Contains( x, y ) )
				return sceneObj.m_obj.m_subObjs[s];
		}
		return null;
	}

	/// <summary>
	/// The label at a view point among those drawn over objects (tag) or the others.
	/// </summary>
	public SceneLabel FindLabelAt( int x, int y, bool tag )
	{
		int worldX = x + m_scroll;
		for( int i = 0; i < m_labels.Length; i ++ )
		{
			SceneLabel label = m_labels[i];
			if( label.m_isTag != tag )
				continue;
			if( new Rectangle( label.m_x, label.m_y, label.m_width, label.m_height ).Contains( worldX, y ) )
				return label;
		}
		return null;
	}

	public SceneDoor FindDoorAt( int x, int y )
	{
		int worldX = x + m_scroll;
		for( int i = 0; i < m_doors.Length; i ++ )
		{
			SceneDoor door = m_doors[i];
			if( new Rectangle( door.m_x, door.m_y, door.m_width, door.m_height ).Contains( worldX, y ) )
				return door;
		}
		return null;
	}

	/// <summary>
	/// Fires the scene's events as Obj.FireEvent does; a Variable given receives each script's result.
	/// </summary>
	public bool FireEvent( int type, string param1, string param2, bool alreadyFound, bool twice, Variable variable )
	{
		bool found = false;
		for( int i = 0; i < m_events.Length; i ++ )
		{
			if( m_events[i].m_type == type && m_events[i].m_param1 == param1 && m_events[i].m_param2 == param2 )
			{
				found = true;
				Run( m_events[i], variable );
			}
		}
		// For type 5 with twice set, the pair also matches in reversed order.
		if( twice && type == 5 )
		{
			for( int i = 0; i < m_events.Length; i ++ )
			{
				if( m_events[i].m_type == type && m_events[i].m_param1 == param2 && m_events[i].m_param2 == param1 )
				{
					found = true;
					Run( m_events[i], variable );
				}
			}
		}
		if( found == false && alreadyFound == false )
		{
			for( int i = 0; i < m_events.Length; i ++ )
			{
				if( m_events[i].m_type == type && m_events[i].m_param1 == param1 && m_events[i].m_param2 == "*" )
				{
					found = true;
					Run( m_events[i], variable );
				}
			}
			if( found == false )
			{
				for( int i = 0; i < m_events.Length; i ++ )
				{
					if( m_events[i].m_type == type && m_events[i].m_param1 == "*" && m_events[i].m_param2 == "*" )
					{
						found = true;
						Run( m_events[i], variable );
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Fires every click event (22) of the scene; true if any fired.
	/// </summary>
	public bool FireClickEvents( )
	{
		bool found = false;
		for( int i = 0; i < m_events.Length; i ++ )
		{
			if( m_events[i].m_type != EVENT_CLICK )
				continue;
			m_events[i].m_script.Run();
			found = true;
		}
		return found;
	}

	// A label acted on.
	public void FireLabelEvent( SceneLabel label )
	{
		FireEvent( EVENT_LABEL, label.m_name, string.Empty, false, false, null );
	}

	// An item used on a label.
	public void FireLabelUseEvent( Obj obj, SceneLabel label )
	{
		FireEvent( EVENT_LABEL_USE, obj.m_uid, label.m_name, false, false, null );
	}

	// A door taken.
	public void FireDoorEvent( SceneDoor door )
	{
		FireEvent( EVENT_DOOR, door.m_name, string.Empty, false, false, null );
	}

	// An object reached its post.
	public void FirePostEvent( Obj obj, string post )
	{
		FireEvent( EVENT_POST, obj.m_uid, post, false, false, null );
	}

	// A goal of the scene is about to change state (or has stopped).
	public void FireGoalEvent( Goal goal )
	{
		FireEvent( EVENT_GOAL, goal.Name, string.Empty, false, false, null );
	}

	private void Run( UserEvent userEvent, Variable variable )
	{
		int result = userEvent.m_script.Run();
		if( variable != null )
			variable.m_value = result.ToString();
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
		if( sceneObj.m_visibility != 1 || sceneObj.m_obj.m_isHidden )
			return false;
		Frame frame = sceneObj.GetFrame();
		if( frame == null || frame.m_sprite == null )
			return false;
		return sceneObj.m_rect.Contains( x, y );
	}

	// m_objsByDepth is every object ordered by depth: its y (the placed one for a fixed depth) plus its
	// height m_depthOffset; equal depths keep the scene's order.
	private void SortByDepth( )
	{
		for( int i = 0; i < m_objs.Length; i ++ )
		{
			SceneObj so = m_objs[i];
			int depth = Depth( so );
			int j = i - 1;
			while( j >= 0 && Depth( m_objsByDepth[j] ) > depth )
			{
				m_objsByDepth[j + 1] = m_objsByDepth[j];
				j --;
			}
			m_objsByDepth[j + 1] = so;
		}
	}

	private int Depth( SceneObj sceneObj )
	{
		return ( sceneObj.m_hasFixedDepth ? sceneObj.m_y : sceneObj.GetPixelY() ) + sceneObj.m_depthOffset;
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
		int most = (int)( m_width - centre - centre / zoom );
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
