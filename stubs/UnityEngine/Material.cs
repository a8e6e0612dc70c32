// Stand-in for the Unity engine: Material and Shader.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		Shader() { }

		public int renderQueue { get; internal set; }

		/// <summary>
		/// Any non-null name gives a shader, made once per name, with queue 3000 if the name holds
		/// "Transparent", else 2000; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!s_shaders.TryGetValue(name, out s) || s == null) {
				s = new Shader();
				s.name = name;
				s.renderQueue = name.Contains("Transparent") ? 3000 : 2000;
				s_shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		Shader m_shader;
		int m_renderQueue = -1;
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			m_shader = shader;
			m_colors["_Color"] = new Color(1, 1, 1, 1);
		}

		public Material(Material source)
		{
			name = source.name;
			m_shader = source.m_shader;
			m_renderQueue = source.m_renderQueue;
			CopyTables(source);
		}

		public Shader shader {
			get { return m_shader; }
			set { m_shader = value; m_renderQueue = -1; }
		}

		public int renderQueue {
			get { return m_renderQueue >= 0 ? m_renderQueue : (m_shader != null ? m_shader.renderQueue : 2000); }
			set { m_renderQueue = value; }
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetVector(string propertyName, Vector4 vector) { m_colors[propertyName] = new Color(vector.x, vector.y, vector.z, vector.w); }


		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_offsets.TryGetValue(propertyName, out v) ? v : new Vector2(0, 0);
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }

		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.CopyTables(this);
			return m;
		}

		void CopyTables(Material source)
		{
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}
	}
}
