// Stand-in for the Unity engine: TextMesh, TextAsset, Font and CharacterInfo.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using StbTrueTypeSharp;

namespace UnityEngine
{
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	/// <summary>
	/// Unity's TextAnchor also has LowerLeft with value 6, which this stub leaves out; LowerCenter
	/// is set to 7 so the later members keep Unity's values.
	/// </summary>
	public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerCenter = 7, LowerRight }

	public struct CharacterInfo
	{
		public float width;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float tabSize { get; set; } = 4f;

		internal override void OnAdded()
		{
			if (gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		string m_text;

		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

		public string text {
			get {
				if (m_text == null)
					using (StreamReader r = new StreamReader(new MemoryStream(m_bytes), new UTF8Encoding(false), true))
						m_text = r.ReadToEnd();
				return m_text;
			}
		}
	}

	public class Font : Object
	{
		// The size the font files are imported at, as Unity's default TrueType import size.
		internal const int ImportSize = 16;

		FontFile m_file;

		public Material material { get; set; }

		internal Font(string name, byte[] data)
		{
			this.name = name;
			m_file = FontFile.Open(data);
			// The font texture is left blank and no glyph is ever drawn into it, unlike Unity,
			// which renders the characters it needs into the font texture.
			Texture2D tex = new Texture2D(256, 256, TextureFormat.Alpha8, false);
			tex.name = "Font Texture";
			material = new Material(Shader.Find("GUI/Text Shader"));
			material.name = "Font Material";
			material.mainTexture = tex;
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			info = new CharacterInfo();
			// The width is read straight from the font file's glyph advance at the fixed 16-pixel
			// size; if the font data could not be opened, or the font has no glyph for the
			// character, the result is false.
			return m_file != null && m_file.Advance(ch, ImportSize, out info.width);
		}

		sealed unsafe class FontFile
		{
			byte* m_data;
			StbTrueType.stbtt_fontinfo m_info;

			internal static FontFile Open(byte[] data)
			{
				if (data == null || data.Length < 12) return null;
				uint tag = (uint)(data[0] << 24 | data[1] << 16 | data[2] << 8 | data[3]);
				if (tag != 0x00010000 && tag != 0x74727565 && tag != 0x4F54544F && tag != 0x74746366) return null;
				FontFile f = new FontFile();
				f.m_data = (byte*)NativeMemory.AllocZeroed((nuint)data.Length + 64);
				Marshal.Copy(data, 0, (IntPtr)f.m_data, data.Length);
				f.m_info = new StbTrueType.stbtt_fontinfo();
				int offset = StbTrueType.stbtt_GetFontOffsetForIndex(f.m_data, 0);
				if (offset < 0 || StbTrueType.stbtt_InitFont(f.m_info, f.m_data, offset) == 0) return null;
				return f;
			}

			internal bool Advance(char ch, int pixelHeight, out float advance)
			{
				advance = 0;
				int glyph = StbTrueType.stbtt_FindGlyphIndex(m_info, ch);
				if (glyph == 0) return false;
				int adv, lsb;
				StbTrueType.stbtt_GetGlyphHMetrics(m_info, glyph, &adv, &lsb);
				advance = adv * StbTrueType.stbtt_ScaleForPixelHeight(m_info, pixelHeight);
				return true;
			}

			~FontFile()
			{
				NativeMemory.Free(m_data);
			}
		}
	}
}
