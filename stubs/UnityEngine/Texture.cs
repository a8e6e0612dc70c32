// Stand-in for the Unity engine: Texture and Texture2D.
using System;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

	public enum FilterMode { Point = 0, Bilinear = 1 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		static int s_nextNativeId;
		internal int m_width, m_height;
		int m_nativeId = ++s_nextNativeId;

		protected Texture() { }

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

		/// <summary>
		/// Returns a number from a shared counter, not a graphics handle as in Unity.
		/// </summary>
		public int GetNativeTextureID() { return m_nativeId; }

		internal override Object CloneAsset()
		{
			Texture t = (Texture)base.CloneAsset();
			t.m_nativeId = ++s_nextNativeId;
			return t;
		}
	}

	public class Texture2D : Texture
	{
		Color32[] m_pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		Color32[] Pixels {
			get { return m_pixels ?? (m_pixels = new Color32[m_width * m_height]); }
		}

		public void SetPixels32(Color32[] colors)
		{
			if (!CheckCount(colors, "SetPixels32")) return;
			Array.Copy(colors, Pixels, colors.Length);
		}

		/// <summary>
		/// Empty in this stub, while Unity's Apply uploads the pixels to the GPU; here the pixels
		/// stay in the array only.
		/// </summary>
		public void Apply() { }

		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			if (m_pixels != null) t.m_pixels = (Color32[])m_pixels.Clone();
			return t;
		}

		bool CheckCount(Array colors, string what)
		{
			if (colors != null && colors.Length == m_width * m_height) return true;
			Debug.LogError(what + " called with invalid number of pixels in the array");
			return false;
		}
	}
}
