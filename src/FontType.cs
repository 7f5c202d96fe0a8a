/*
 * Loads a bitmap font's glyph rectangles and character map, either from bundled resources or from
 * an asset stream, then turns strings into textured quads drawn through a shared material. Load
 * fills the metrics and leaves the texture empty, so LoadTexture must follow it before anything is
 * drawn. ReleaseTexture frees only the image, while Release clears everything. Text is measured
 * and drawn by the same walk over characters, so widths from MeasureText match the spacing used in
 * Draw. Each Draw call fills one of two dynamic meshes and then switches to the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class FontType
{
	/// <summary>
	/// Treated exactly like a space in MeasureText and Draw: it adds space width but never produces
	/// a glyph quad.
	/// </summary>
	private const char Separator = (char)1;

	public Localization.ALPHABET m_alphabet;

	public Shader m_shader;
	public Material m_material;
	public Texture2D m_texture;

	public int m_textureOffset;
	public int m_textureSize;

	public int m_textureDim;
	public int m_rowHeight;
	public int m_spaceWidth;
	public int m_charSpacing;
	public int m_glyphCount;
	public string m_characters;
	/// <summary>
	/// Maps each character to an index into m_glyphs. It is filled with Add, so a repeated
	/// character throws, and it must be emptied by Release before the font is loaded again.
	/// </summary>
	public Dictionary<char, int> m_charIndices = new Dictionary<char, int>();

	public Rectangle[] m_glyphs;

	public float m_scale = 1f;

	public int m_meshIndex;
	/// <summary>
	/// Draw writes into m_meshes[m_meshIndex] and then flips m_meshIndex between 0 and 1, so
	/// consecutive calls alternate between the two meshes.
	/// </summary>
	public Mesh[] m_meshes = new Mesh[2];
	public Vector3[] m_vertices;
	public Vector2[] m_uvs;
	public int[] m_indices;



	public void LoadBuiltIn(float scale)
	{
		m_texture = (Texture2D)Resources.Load("Textures/font", typeof(Texture2D));
		m_shader = Shader.Find("AGE/Text");
		m_material = new Material(m_shader);
		m_material.mainTexture = m_texture;

		int offset = 0;
		TextAsset data = (TextAsset)Resources.Load("Texts/font", typeof(TextAsset));
		m_textureDim = G.ReadShort(data.bytes, ref offset);
		m_rowHeight = G.ReadByte(data.bytes, ref offset);
		m_spaceWidth = G.ReadByte(data.bytes, ref offset);
		m_charSpacing = 0;
		m_glyphCount = G.ReadByte(data.bytes, ref offset);
		m_characters = G.ReadString(data.bytes, ref offset);
		// Two bytes are skipped so that the glyph table starts at the right place.
		offset += 2;
		for(int i = 0; i < m_characters.Length; i++)
		{
			m_charIndices.Add(m_characters[i], i);
		}
		m_glyphs = new Rectangle[m_glyphCount];
		for(int i = 0; i < m_glyphCount; i++)
		{
			m_glyphs[i] = new Rectangle();
			m_glyphs[i].x = G.ReadShort(data.bytes, ref offset);
			m_glyphs[i].y = G.ReadShort(data.bytes, ref offset);
			m_glyphs[i].width = G.ReadShort(data.bytes, ref offset);
			m_glyphs[i].height = G.ReadShort(data.bytes, ref offset);
		}

		for(int i = 0; i < 2; i++)
		{
			m_meshes[i] = new Mesh();
			m_meshes[i].MarkDynamic();
		}

		m_scale = scale;
	}


	public void Load(Asset asset, float scale, Localization.ALPHABET alphabet)
	{
		m_alphabet = alphabet;
		m_textureOffset = asset.ReadInt();
		m_textureSize = asset.ReadInt();

		m_texture = null;
		m_shader = Shader.Find("AGE/Text");
		m_material = new Material(m_shader);

		m_textureDim = asset.ReadShort();
		m_rowHeight = asset.ReadByte();
		m_spaceWidth = asset.ReadByte();
		// For example, a space width of 8 gives 4 extra pixels after every CJK glyph, and 0 for
		// other alphabets.
		m_charSpacing = (m_alphabet == Localization.ALPHABET.CJK) ? (m_spaceWidth / 2) : 0;	// Extra spacing after each character is used for CJK to split string lines.
		m_glyphCount = asset.ReadShort();
		m_characters = asset.ReadString();
		for(int i = 0; i < m_characters.Length; i++)
		{
			m_charIndices.Add(m_characters[i], i);
		}
		// Extra characters are mapped to glyph slots placed after those of m_characters, so a
		// glyph can be reached by more than one code.
		int count = asset.ReadShort();
		for(int i = 0; i < count; i++)
		{
			m_charIndices.Add((char)asset.ReadShort(), m_characters.Length + i);
		}
		m_glyphs = new Rectangle[m_glyphCount];
		for(int i = 0; i < m_glyphCount; i++)
		{
			m_glyphs[i] = new Rectangle();
			m_glyphs[i].x = asset.ReadShort();
			m_glyphs[i].y = asset.ReadShort();
			m_glyphs[i].width = asset.ReadShort();
			m_glyphs[i].height = asset.ReadShort();
		}

		for(int i = 0; i < 2; i++)
		{
			m_meshes[i] = new Mesh();
			m_meshes[i].MarkDynamic();
		}

		m_scale = scale;
	}


	public void Release()
	{
		for(int i = 0; i < 2; i++)
		{
			G.Destroy(m_meshes[i]);
			m_meshes[i] = null;
		}

		m_vertices = null;
		m_uvs = null;
		m_indices = null;

		G.Destroy(m_material);
		m_material = null;
		G.Destroy(m_texture);
		m_texture = null;
		m_shader = null;

		m_glyphs = null;
		m_characters = String.Empty;
		m_charIndices.Clear();

		m_glyphCount = 0;

		m_spaceWidth = 0;
		m_charSpacing = 0;
		m_rowHeight = 0;
		m_textureDim = 0;
		m_textureOffset = 0;
		m_textureSize = 0;
	}


	/// <summary>
	/// Needs the offset, size and material set by Load, so it must only be called after Load.
	/// </summary>
	public void LoadTexture(Asset assetGraphics)
	{
		assetGraphics.Seek(m_textureOffset);
		byte[] imageData = assetGraphics.ReadBytes(m_textureSize);

		// The 4x4 size is only a placeholder, because LoadImage resizes the texture to the decoded
		// image.
		m_texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
		m_texture.LoadImage(imageData);
		m_texture.filterMode = FilterMode.Bilinear;
		m_texture.wrapMode = TextureWrapMode.Clamp;
		m_material.mainTexture = m_texture;
	}


	// Force releasing the font data without releasing the font metrics.
	// This is used to deallocate a font from video memory without uselessly holding onto it in RAM.
	public void ReleaseTexture()
	{
		if(m_texture == null)
			return;

		m_material.mainTexture = null;

		G.Destroy(m_texture);
		m_texture = null;
	}


	public float GetScale()
	{
		return m_scale;
	}


	/// <summary>
	/// Example at scale 1: for "ab " with widths 5 and 6, char spacing 2 and space width 4, the
	/// width is 5+2+6+2+4 = 19. Unknown characters add space width but no height, and both results
	/// are scaled and then truncated to ints.
	/// </summary>
	public Point MeasureText(String text)
	{
		if(text.Length == 0)
			return new Point(0, 0);

		int width = 0;
		int maxHeight = 0;

		for(int i = 0; i < text.Length; ++i)
		{
			if(text[i] == ' ' || text[i] == Separator)
			{
				width += m_spaceWidth;
				continue;
			}

			char currentChar = text[i];
			int idx;
			if(!m_charIndices.TryGetValue(currentChar, out idx))
			{
				width += m_spaceWidth;
				continue;
			}

			width += m_glyphs[idx].width;
			width += m_charSpacing;
			if(m_glyphs[idx].height > maxHeight)
				maxHeight = m_glyphs[idx].height;
		}

		return new Point((int)(width * GetScale()), (int)(maxHeight * GetScale()));
	}


	public void Draw(String text, int x, int y, Color color, float opacity = 1f)
	{
		String[] texts = {text, };
		Point[] positions = {new Point(x, y), };
		Draw(color, ref texts, ref positions, opacity);
	}


	public void Draw(Color color, ref String[] lines, ref Point[] positions, float opacity = 1f)
	{
		//	Divide pixels by screen size to make everything pixel perfect on the current screen.
		//	By default specify coords in screen height, and generate width as needed.
		float scale = G.ScreenRatio;
		// Lengths are mapped to the range -1..1 by dividing by the view size and doubling, and
		// horizontal values are also multiplied by scale.
		float screen_width = G.Game.m_viewRect.width;
		float screen_height = G.Game.m_viewRect.height;
		float row_height = (m_rowHeight * GetScale()) / screen_height * 2f;
		float character_space = (m_spaceWidth * GetScale()) / screen_width * 2f * scale;
		float character_extra_space = (m_charSpacing * GetScale()) / screen_width * 2f * scale;

		// Counts every character that is not a space or separator, including unknown ones. A quad
		// slot that stays unused keeps zeroed indices, so it forms only zero-area triangles.
		int char_count = 0;
		for(int i = 0; i < lines.Length; i++)
			for(int j = 0; j < lines[i].Length; j++)
				if(lines[i][j] != ' ' && lines[i][j] != Separator)
					char_count++;
		if(char_count == 0)
			return;

		m_meshes[m_meshIndex].Clear(false);
		m_vertices = new Vector3[char_count * 4];
		m_uvs = new Vector2[char_count * 4];
		m_indices = new int[char_count * 6];

		//	Generate the mesh.
		for(int k = 0, qc = 0; k < lines.Length; k++)
		{
			// Example: x = 480 in a 960 wide view gives 480/960*2-1 = 0 before scaling. The vertex
			// y values are negated so that screen y, which grows downward, becomes upward mesh y.
			float x = (positions[k].x / screen_width * 2f - 1f) * scale;
			float y = positions[k].y / screen_height * 2f - 1f;

			for(int j = 0; j < lines[k].Length; j++)
			{
				if(lines[k][j] == ' ' || lines[k][j] == Separator)
				{
					x += character_space;
					continue;
				}

				int q = qc * 4;
				int index = qc * 6;

				char currentChar = lines[k][j];
				int idx;
				if(!m_charIndices.TryGetValue(currentChar, out idx))
				{
					x += character_space;
					continue;
				}

				float width = m_glyphs[idx].width * GetScale() / screen_width * 2f;
				width *= scale;

				m_vertices[q + 0].z = 0f;
				m_vertices[q + 1].z = 0f;
				m_vertices[q + 2].z = 0f;
				m_vertices[q + 3].z = 0f;
				m_vertices[q + 0].x = x ;
				m_vertices[q + 0].y = -y;
				m_vertices[q + 1].x = x + width;
				m_vertices[q + 1].y = -y;
				m_vertices[q + 2].x = x + width;
				m_vertices[q + 2].y = -(y + row_height);
				m_vertices[q + 3].x = x ;
				m_vertices[q + 3].y = -(y + row_height);
				// V is flipped with 1 - value/dim, because glyph rows in the table count from the
				// top of the texture. With dim 256 and glyph y 0, the top v is 1.
				m_uvs[q + 0].x = m_glyphs[idx].x / (float)m_textureDim;
				m_uvs[q + 0].y = 1f - m_glyphs[idx].y / (float)m_textureDim;
				m_uvs[q + 1].x = m_glyphs[idx].Right() / (float)m_textureDim;
				m_uvs[q + 1].y = 1f - m_glyphs[idx].y / (float)m_textureDim;
				m_uvs[q + 2].x = m_glyphs[idx].Right() / (float)m_textureDim;
				m_uvs[q + 2].y = 1f - m_glyphs[idx].Bottom() / (float)m_textureDim;
				m_uvs[q + 3].x = m_glyphs[idx].x / (float)m_textureDim;
				m_uvs[q + 3].y = 1f - m_glyphs[idx].Bottom() / (float)m_textureDim;
				// The two triangles (q, q+1, q+2) and (q+2, q+3, q) cover the quad that runs from
				// the top-left corner clockwise.
				m_indices[index + 0] = q;
				m_indices[index + 1] = q + 1;
				m_indices[index + 2] = q + 2;
				m_indices[index + 3] = q + 2;
				m_indices[index + 4] = q + 3;
				m_indices[index + 5] = q;

				x += width;
				x += character_extra_space;

				qc++;
			}
		}

		m_meshes[m_meshIndex].vertices = m_vertices;
		m_meshes[m_meshIndex].uv = m_uvs;
		m_meshes[m_meshIndex].triangles = m_indices;

		// The alpha of the passed colour is ignored and replaced by opacity.
		m_material.color = new Color(color.r, color.g, color.b, opacity);
		if(m_meshes[m_meshIndex] != null)
			G.Device.RenderMesh(m_meshes[m_meshIndex], m_material);

		m_meshIndex = 1 - m_meshIndex;
	}


	// Display rows of text and wrap words that fall beyond the max width.
	public void DrawWrapped(String text, Color color, int maxRowWidth, int vertMargin, bool isBottom = true)
	{
		List<String> texts = new List<String>();
		List<int> wordCounts = new List<int>();
		List<Rectangle> sizes = new List<Rectangle>();
		List<Point> positions = new List<Point>();
		G.WrapText(texts, wordCounts, sizes, positions, text, this, maxRowWidth);

		if(isBottom)
		{
			// In bottom mode, the row heights are subtracted first so that the last row ends
			// vertMargin above the bottom. Example: a height of 600, a margin of 20 and two rows
			// of 30 give a start y of 540.
			int y = G.Game.m_viewRect.height - vertMargin;
			for(int i = 0; i < texts.Count; i++)
				y -= sizes[i].height;

			for(int i = 0; i < texts.Count; i++)
			{
				// Each row is centred on its own measured width.
				int x = G.Game.m_viewRect.width / 2 - sizes[i].width / 2;
				Draw(texts[i], x, y, color);
				y += sizes[i].height;
			}
		}
		else
		{
			int y = vertMargin;
			for(int i = 0; i < texts.Count; i++)
			{
				int x = G.Game.m_viewRect.width / 2 - sizes[i].width / 2;
				Draw(texts[i], x, y, color);
				y += sizes[i].height;
			}
		}
	}
}
