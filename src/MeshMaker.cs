using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 四角形メッシュ作成: collects quads in material groups and builds them into one Mesh, one
/// submesh per group, quads in the order they were applied. A quad is four vertices TL, TR, BR,
/// BL (SetVertex grows it along +x and -z, the screen's right and down as the menu camera looks
/// down -Y); the quads applied "in bounds" make the box whose 3x3 grid (eIndent numbering) gives
/// CalcBoundsPosition and the pivot of Build.
/// </summary>
public class MeshMaker
{
	// The quad being added: SetVertex / SetUV (or PartsInfo.SetUV) fill it, Apply stores it.
	public static Vector3[] s_vtx = new Vector3[4];
	public static Vector2[] s_uv = new Vector2[4];

	List<Vector3> m_vertices = new List<Vector3>();
	List<Vector2> m_uv = new List<Vector2>();
	// Material of each group and the vertex index its quads start at.
	List<Material> m_materials = new List<Material>();
	List<int> m_starts = new List<int>();
	bool m_bBounds;
	Bounds m_bounds;

	public MeshMaker(Material m)
	{
		DivTriangles(m);
	}

	public void SetVertex(Vector3 pos, float w, float h)
	{
		s_vtx[0] = pos;
		s_vtx[1] = new Vector3(pos.x + w, pos.y, pos.z);
		s_vtx[2] = new Vector3(pos.x + w, pos.y, pos.z - h);
		s_vtx[3] = new Vector3(pos.x, pos.y, pos.z - h);
	}

	// V is negated as in PartsInfo.SetUV, so (0, 0, 1, 1) shows a picture upright and a negative
	// V span flips it.
	public void SetUV(float u1, float v1, float u2, float v2)
	{
		s_uv[0].Set(u1, -v1);
		s_uv[1].Set(u2, -v1);
		s_uv[2].Set(u2, -v2);
		s_uv[3].Set(u1, -v2);
	}

	/// <summary>
	/// Stores the quad of s_vtx / s_uv: appended when index is -1, else inserted at that vertex
	/// index, before the quads already there. bInBounds adds it to the box.
	/// </summary>
	public void Apply(bool bInBounds, int index)
	{
		if (index < 0) {
			index = m_vertices.Count;
		}
		m_vertices.InsertRange(index, s_vtx);
		m_uv.InsertRange(index, s_uv);
		for (int i = 1; i < m_starts.Count; i++) {
			if (m_starts[i] > index) {
				m_starts[i] += 4;
			}
		}
		if (bInBounds) {
			if (!m_bBounds) {
				m_bounds = new Bounds(s_vtx[0], Vector3.zero);
				m_bBounds = true;
			}
			foreach (Vector3 v in s_vtx) {
				m_bounds.Encapsulate(v);
			}
		}
	}

	// 新しいマテリアルで面を分ける: the quads applied from now on make a new submesh.
	public void DivTriangles(Material m)
	{
		m_materials.Add(m);
		m_starts.Add(m_vertices.Count);
	}

	public Material GetNowMaterial()
	{
		return m_materials[m_materials.Count - 1];
	}

	public int GetNowVertexIndex()
	{
		return m_vertices.Count;
	}

	/// <summary>
	/// The indent point of the in-bounds box plus (x, y, z); with no in-bounds quad, the origin
	/// plus (x, y, z).
	/// </summary>
	public Vector3 CalcBoundsPosition(int indent, float x, float y, float z)
	{
		if (!m_bBounds) {
			return new Vector3(x, y, z);
		}
		return eIndent.CalcBoundsPosition(m_bounds, indent, x, y, z);
	}

	/// <summary>
	/// Puts the mesh on obj with a new MeshFilter and MeshRenderer (renderer off until the part
	/// is shown), on the menu layer; the mesh, both components and obj go to uol.
	/// </summary>
	public void Build(UnityOBJList uol, GameObject obj, int indent)
	{
		Mesh mesh = new Mesh();
		MeshFilter filter = obj.AddComponent<MeshFilter>();
		MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
		filter.mesh = mesh;
		renderer.enabled = false;
		Fill(mesh, renderer, indent);
		obj.layer = CONST.LAYER_MENU;
		uol.Adds(mesh, filter, renderer, obj);
	}

	// Rebuilds the mesh already on obj (after Build) from the quads now held.
	public void ReBuild(GameObject obj, int indent)
	{
		Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		Fill(mesh, obj.renderer, indent);
	}

	// Drops every quad, group and the box; the material now in use starts the only group.
	public void Clear()
	{
		Material m = GetNowMaterial();
		m_vertices.Clear();
		m_uv.Clear();
		m_materials.Clear();
		m_starts.Clear();
		m_bBounds = false;
		DivTriangles(m);
	}

	void Fill(Mesh mesh, Renderer renderer, int indent)
	{
		Vector3 pivot = CalcBoundsPosition(indent, 0, 0, 0);
		Vector3[] vertices = m_vertices.ToArray();
		for (int i = 0; i < vertices.Length; i++) {
			vertices[i] -= pivot;
		}
		mesh.vertices = vertices;
		mesh.uv = m_uv.ToArray();
		mesh.subMeshCount = m_materials.Count;
		for (int i = 0; i < m_starts.Count; i++) {
			int end = (i + 1 < m_starts.Count) ? m_starts[i + 1] : vertices.Length;
			int[] triangles = new int[(end - m_starts[i]) / 4 * 6];
			// Two triangles a quad, clockwise as the menu camera sees them.
			for (int v = m_starts[i], t = 0; v < end; v += 4) {
				triangles[t++] = v;
				triangles[t++] = v + 1;
				triangles[t++] = v + 2;
				triangles[t++] = v;
				triangles[t++] = v + 2;
				triangles[t++] = v + 3;
			}
			mesh.SetTriangles(triangles, i);
		}
		renderer.sharedMaterials = m_materials.ToArray();
	}
}
