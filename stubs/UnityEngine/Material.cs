// Stands in for the Unity engine's Material: a shader with its values, which are only kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Shader shader { get; set; }
		public Color color { get; set; }

		// As in the engine, the main texture is the shader's "_MainTex" property.
		public Texture mainTexture
		{
			get
			{
				Texture texture;
				m_textures.TryGetValue("_MainTex", out texture);
				return texture;
			}
			set { SetTexture("_MainTex", value); }
		}

		public int passCount
		{
			get { return shader.passCount; }
		}

		public void SetFloat(string name, float value)
		{
			m_floats[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			m_textures[name] = value;
		}

		// True when the shader has that pass, as the engine answers before drawing with it.
		public bool SetPass(int pass)
		{
			return pass >= 0 && pass < passCount;
		}
	}
}
