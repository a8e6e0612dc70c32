// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
using System.IO;
public class ChunkFile
{
	public ChunkFile(Stream s) { }
	public bool nextChunk() { return false; }
	public string getIDString() { return null; }
	public int ReadInt32() { return 0; }
	public short ReadInt16() { return 0; }
	public byte ReadByte() { return 0; }
	public float ReadSingle() { return 0; }
	public void skip(int n) { }
	public void fseek(int n) { }
	public string getString(int len) { return null; }
	public Vector3 readPosition() { return Vector3.zero; }
	public Vector3 readRotation() { return Vector3.zero; }
	public Vector3 readVector3() { return Vector3.zero; }
	public Color readColorf() { return Color.white; }
	public Color readColor() { return Color.white; }
	public float readFX32() { return 0; }
}
