// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public class MeshMaker
{
	public static Vector3[] s_vtx = new Vector3[4];
	public static Vector2[] s_uv = new Vector2[4];
	public MeshMaker(Material m) { }
	public void SetVertex(Vector3 pos, float w, float h) { }
	public void SetUV(float u1, float v1, float u2, float v2) { }
	public void Apply(bool bInBounds, int index) { }
	public void DivTriangles(Material m) { }
	public Material GetNowMaterial() { return null; }
	public int GetNowVertexIndex() { return 0; }
	public Vector3 CalcBoundsPosition(int indent, float x, float y, float z) { return Vector3.zero; }
	public void Build(UnityOBJList uol, GameObject obj, int indent) { }
	public void ReBuild(GameObject obj, int indent) { }
	public void Clear() { }
}
