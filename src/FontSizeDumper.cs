/*
 * On start, takes the text asset with line breaks removed and looks up each of its characters in
 * the target font. For every character the font knows, it writes a tab-separated line of the
 * character, its four-digit hex code and its width. The result goes to a .csv in the data folder.
 * It also writes a 256-byte width table for codes below 256 to streaming assets.
 */
using UnityEngine;
using System.IO;
using System.Text;
public class FontSizeDumper : MonoBehaviour {
	public Font m_target;
	public TextAsset m_textfile;
	private TextMesh m_text;
	private MeshRenderer m_renderer;
	private string m_chars;
	private int m_count;
	
	
	private float m_base;
	private float[] m_sizes;
	
	private bool m_bFirst = true;
	
	private void Start() {
		CharacterInfo c = new CharacterInfo();
		string str = string.Empty;
		byte[] widths = new byte[256];
		char ch;
		// Only the platform's own newline sequence is removed, so a lone \n or \r from another
		// platform stays in and is looked up too.
		string textstr = m_textfile.text.Replace( System.Environment.NewLine, string.Empty );
		for (int i = 0 ; i < textstr.Length; ++i) {
			ch = textstr[i];
			int code = (int)ch;
			if (m_target.GetCharacterInfo(ch,out c)) {
				// The width is written twice, as an integer and in exponent form. Characters
				// without glyph info are skipped in both outputs.
				str += "\"" + ch + "\"\t0x" + ( (int)ch ).ToString("X4") + "\t" + c.width + "\t" + c.width.ToString("e") + System.Environment.NewLine;
				// Codes 0 to 255 fill the byte table; wider characters stay out of it, and widths
				// above 255 wrap when cast to byte.
				if ( 0 <= code && code < 256 ) {
					widths[code] = (byte)c.width;
				}
			}
		}
		
		// Encoding.Unicode writes the .csv as UTF-16.
		File.WriteAllText( Application.dataPath+"/"+m_target.name+".csv", str, Encoding.Unicode );

		// Table slots for codes that the text or the font lacks stay zero.
		File.WriteAllBytes( Application.streamingAssetsPath+"/"+m_target.name+".dat", widths );
	}

}
