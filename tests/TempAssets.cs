using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Test data written into Assets/Resources (through "../", the other asset folders) for one test:
/// the files, and the top folders created for them, are removed on Dispose. Resources caches by
/// file, so each test uses file names of its own.
/// </summary>
sealed class TempAssets : IDisposable
{
	// A PNG header alone: the engine stand-in reads the size from IHDR (4 x 4, RGBA).
	public static readonly byte[] Png = { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 4, 0, 0, 0, 4, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
	static string Root { get { return Path.Combine(EngineHost.AssetsFolder, "Resources"); } }
	List<string> m_paths = new List<string>();

	public TempAssets(params (string path, object data)[] files)
	{
		foreach (var f in files) {
			string top = Path.Combine(Root, f.path.Split('/')[0]), file = Path.Combine(Root, f.path);
			if (!Directory.Exists(top)) m_paths.Add(top);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			m_paths.Insert(0, file);
			File.WriteAllBytes(file, f.data as byte[] ?? Encoding.UTF8.GetBytes((string)f.data));
		}
	}

	public void Dispose()
	{
		foreach (string p in m_paths) {
			if (File.Exists(p)) File.Delete(p);
			else if (Directory.Exists(p)) Directory.Delete(p, true);
		}
	}
}

/// <summary>
/// Writes the .map layout ChunkFile reads (see src/ChunkFile.cs): chunks of a 4-character id, an
/// int32 size and the data; I int32, H int16, X FX32 (20.12), B bytes.
/// </summary>
class MapData
{
	MemoryStream m_file = new MemoryStream();
	List<byte> m_data = new List<byte>();
	string m_id;

	public MapData I(params int[] v) { foreach (int x in v) m_data.AddRange(BitConverter.GetBytes(x)); return this; }
	public MapData H(params int[] v) { foreach (int x in v) m_data.AddRange(BitConverter.GetBytes((short)x)); return this; }
	public MapData X(params float[] v) { foreach (float x in v) I((int)Math.Round(x * 4096)); return this; }
	public MapData F(params float[] v) { foreach (float x in v) m_data.AddRange(BitConverter.GetBytes(x)); return this; }
	public MapData B(params byte[] v) { m_data.AddRange(v); return this; }

	public MapData Chunk(string id)
	{
		End();
		m_id = id;
		return this;
	}

	public byte[] Bytes()
	{
		End();
		return m_file.ToArray();
	}

	void End()
	{
		if (m_id != null) {
			m_file.Write(Encoding.ASCII.GetBytes(m_id));
			m_file.Write(BitConverter.GetBytes(m_data.Count));
			m_file.Write(m_data.ToArray());
		}
		m_data.Clear();
	}

	// A motion table as ReadMotion reads it: the count, offsets from the chunk's start, the motions.
	public MapData Motions(params MapData[] mots)
	{
		I(mots.Length);
		int at = m_data.Count + 4 * mots.Length;
		foreach (MapData m in mots) {
			I(at);
			at += m.m_data.Count;
		}
		foreach (MapData m in mots) m_data.AddRange(m.m_data);
		return this;
	}

	// A motion's header: flag, key count, repeats (-1 for ever), start and repeat delay, end frame,
	// the event it belongs to.
	public MapData Mot(int flag, int nkey, int repeat, int delay, int repeatDelay, int end, int eventId = 0)
	{
		return H(flag, nkey, repeat, delay, repeatDelay, 0).I(0, end, eventId, delay, repeat);
	}

	// A placed object at x with its model, uid, flags, sequence object, PMV motion and common
	// animation table.
	public MapData Obj(float x, int mdl, int uid, int flag, int seq, int pmv, int canim = -1)
	{
		return X(x, 0, 0).I(0).X(0, 0, 0).H(mdl, 0).X(1, 1, 1).I(uid, flag, 0, 0, 0).H(seq, pmv, mdl, seq, pmv, canim, 0, 0);
	}
}
