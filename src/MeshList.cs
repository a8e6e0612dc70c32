using UnityEngine;
using System.IO;

/// <summary>
/// 枠メッシュ: the menu frame meshes, loaded from the bytes of "Menu/frameData".
///
/// Format (little-endian, 4-byte fields):
///   int32 count                     frames in the file
///   count times:
///     int32 frameNo                 the number the tables pass (IFrame's value)
///     int32 vertexCount
///     vertexCount x float32 x y z   vertices, in the frame's own space
///     vertexCount x float32 u v     uvs on the PARTS_WINDOW0 sheet
///     int32 indexCount
///     indexCount x int32            triangle indices, three a triangle
/// Load returns an array indexed by frame number, as long as the highest number + 1; numbers
/// the file does not hold are null.
/// </summary>
public class MeshList
{
	Vector3[] m_vertices;
	Vector2[] m_uv;
	int[] m_triangles;

	public static MeshList[] Load(byte[] data)
	{
		BinaryReader reader = new BinaryReader(new MemoryStream(data));
		MeshList[] list = new MeshList[0];
		for (int n = reader.ReadInt32(); n > 0; n--) {
			int no = reader.ReadInt32();
			if (no >= list.Length) {
				System.Array.Resize(ref list, no + 1);
			}
			MeshList frame = list[no] = new MeshList();
			frame.m_vertices = new Vector3[reader.ReadInt32()];
			for (int i = 0; i < frame.m_vertices.Length; i++) {
				frame.m_vertices[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
			}
			frame.m_uv = new Vector2[frame.m_vertices.Length];
			for (int i = 0; i < frame.m_uv.Length; i++) {
				frame.m_uv[i] = new Vector2(reader.ReadSingle(), reader.ReadSingle());
			}
			frame.m_triangles = new int[reader.ReadInt32()];
			for (int i = 0; i < frame.m_triangles.Length; i++) {
				frame.m_triangles[i] = reader.ReadInt32();
			}
		}
		return list;
	}

	// A mesh that BuildDynamicMesh will rebuild in place.
	public static void SetDynamicMesh(Mesh mesh)
	{
		mesh.MarkDynamic();
	}

	// A new mesh of this frame; the previous one (the filter's own) is destroyed.
	public Mesh Build(Mesh mesh)
	{
		Object.Destroy(mesh);
		mesh = new Mesh();
		Fill(mesh);
		return mesh;
	}

	public void BuildDynamicMesh(MeshFilter mf)
	{
		Mesh mesh = mf.mesh;
		mesh.Clear();
		Fill(mesh);
	}

	// The collider is given the mesh again so it takes the new shape.
	public void BuildDynamicMesh(MeshFilter mf, MeshCollider mc)
	{
		BuildDynamicMesh(mf);
		mc.sharedMesh = mf.mesh;
	}

	void Fill(Mesh mesh)
	{
		mesh.vertices = m_vertices;
		mesh.uv = m_uv;
		mesh.triangles = m_triangles;
	}
}
