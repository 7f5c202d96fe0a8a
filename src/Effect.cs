using UnityEngine;

/// <summary>
/// A shader effect that scene layers are drawn through (setSceneShader_post, _back, _mask, _far).
/// It is worked out over the whole source image first, into a target of the image's size, and
/// the result is then placed in the rectangle asked for. Each layer that uses it takes it (LoadContent)
/// and releases it (UnloadContent); its material lives while one layer holds it.
/// </summary>
public class Effect
{
	public string m_uid;

	private SHADER m_shader;
	private int m_filter;
	private Color m_color;
	private float m_strength;

	private Material m_material;
	private int m_users;

	/// <summary>
	/// The record after its name in the game data:
	///   byte    shader, a SHADER value (the shader Game.GetShader gives)
	///   string  colour filter name, a line of Texts/ColorFilter or "Grayscale" (COLOR_FILTER);
	///           empty or unknown gives 0, Grayscale
	///   string  colour as G.ParseColor reads it, "RRGGBB"; empty gives white
	///   16-bit  strength in percent, 0 to 100
	/// </summary>
	public void Load( Asset asset )
	{
		m_shader = (SHADER)asset.ReadByte();
		string filter = asset.ReadString();
		if( G.Game.m_colorFilterRowByName.TryGetValue( filter, out m_filter ) == false )
			m_filter = 0;
		m_color = asset.ReadColor( 255, 255, 255 );
		m_strength = asset.ReadShort() / 100f;
	}

	public void Reset( )
	{
		G.Destroy( m_material );
		m_material = null;
		m_users = 0;
	}

	public void LoadContent( )
	{
		m_users ++;
		if( m_material != null )
			return;
		m_material = new Material( G.Game.GetShader( m_shader ) );
		m_material.color = m_color;
		m_material.SetFloat( "_Strength", m_strength );
		// The filter texture holds one row per colour filter, Grayscale first.
		m_material.SetTexture( "_FilterTex", G.Game.m_colorFilterTexture );
		m_material.SetFloat( "_FilterRow", ( m_filter + 0.5f ) / G.Game.m_colorFilterRowByName.Count );
	}

	public void UnloadContent( )
	{
		// A layer that took it before a reset (Reset) has nothing left to release.
		if( m_users == 0 )
			return;
		m_users --;
		if( m_users > 0 )
			return;
		G.Destroy( m_material );
		m_material = null;
	}

	// Draws texture through the effect into rect; flipY turns the source upside down (images
	// loaded from the graphics file, whose rows run the other way from a drawn target's).
	public void Draw( Texture texture, Rectangle rect, bool flipY )
	{
		RenderTexture target = RenderTexture.GetTemporary( texture.width, texture.height, 0 );
		RenderTexture before = G.SetRenderTarget( target );
		G.Device.SetFullTransform();
		m_material.mainTexture = texture;
		m_material.SetFloat( "_FlipY", flipY ? 1f : 0f );
		G.Device.RenderPass( m_material, 0 );
		m_material.mainTexture = null;
		G.SetRenderTarget( before );

		G.Device.SetRect( rect );
		G.TextureMaterial.mainTexture = target;
		G.Device.RenderPass( G.TextureMaterial, 0 );
		G.TextureMaterial.mainTexture = null;
		RenderTexture.ReleaseTemporary( target );
	}
}
