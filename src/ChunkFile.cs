using UnityEngine;
using System.IO;
using System.Text;

/// <summary>
/// チャンクファイル読み込み: reads the field's chunked binary (.map, FldObject.Load).
///
/// Layout, every number little-endian:
///   the file is a run of chunks to its end, each
///     char[4]  id      four ASCII characters ("FHDR", "FMAP", "FSQD"...)
///     int32    size    bytes of data that follow
///     byte[size] data  read with the members below
///   nextChunk skips whatever is left of the current chunk; fewer than 8 bytes left end the file.
///   fseek(n) goes to byte n of the current chunk's data (0: the byte after its size field), so the
///   offset tables of FSQD, FPMV, FEMV, FSRA and FPAM count from the chunk's first data byte.
/// Values:
///   ReadInt32 / ReadInt16 / ReadByte / ReadSingle  int32, int16, uint8, float32
///   readFX32                     int32 in 20.12 fixed point: 4096 is 1.0, -2048 is -0.5
///   readPosition / readRotation / readVector3   three FX32 (x, y, z; rotation in degrees)
///   readColorf                   four float32 r, g, b, a
///   readColor                    four bytes r, g, b, a (0..255)
///   getString(len)               len bytes, the text before the first NUL (UTF-8);
///                                getString(-1) reads up to and past the NUL
/// </summary>
public class ChunkFile
{
	const float c_fx32One = 4096f;

	BinaryReader m_reader;
	string m_id;
	// 現在のチャンクのデータ先頭と終端.
	long m_start;
	long m_end;

	public ChunkFile(Stream s) {
		m_reader = new BinaryReader(s);
		m_start = m_end = s.Position;
	}

	public bool nextChunk() {
		Stream s = m_reader.BaseStream;
		if (s.Length - m_end < 8) {
			return false;
		}
		s.Position = m_end;
		m_id = Encoding.ASCII.GetString(m_reader.ReadBytes(4));
		int size = m_reader.ReadInt32();
		m_start = s.Position;
		m_end = m_start + size;
		return true;
	}

	public string getIDString() {
		return m_id;
	}

	public int ReadInt32() {
		return m_reader.ReadInt32();
	}

	public short ReadInt16() {
		return m_reader.ReadInt16();
	}

	public byte ReadByte() {
		return m_reader.ReadByte();
	}

	public float ReadSingle() {
		return m_reader.ReadSingle();
	}

	public void skip(int n) {
		m_reader.BaseStream.Position += n;
	}

	public void fseek(int n) {
		m_reader.BaseStream.Position = m_start + n;
	}

	public string getString(int len) {
		byte[] b;
		if (len < 0) {
			MemoryStream ms = new MemoryStream();
			int c;
			while ((c = m_reader.BaseStream.ReadByte()) > 0) {
				ms.WriteByte((byte)c);
			}
			b = ms.ToArray();
		} else {
			b = m_reader.ReadBytes(len);
		}
		int end = System.Array.IndexOf(b, (byte)0);
		return Encoding.UTF8.GetString(b, 0, (end < 0) ? b.Length : end);
	}

	public float readFX32() {
		return m_reader.ReadInt32() / c_fx32One;
	}

	public Vector3 readVector3() {
		float x = readFX32();
		float y = readFX32();
		return new Vector3(x, y, readFX32());
	}

	public Vector3 readPosition() {
		return readVector3();
	}

	public Vector3 readRotation() {
		return readVector3();
	}

	public Color readColorf() {
		float r = ReadSingle();
		float g = ReadSingle();
		float b = ReadSingle();
		return new Color(r, g, b, ReadSingle());
	}

	public Color readColor() {
		byte[] c = m_reader.ReadBytes(4);
		return new Color(c[0] / 255f, c[1] / 255f, c[2] / 255f, c[3] / 255f);
	}
}
