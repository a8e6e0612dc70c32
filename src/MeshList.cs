// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public class MeshList
{
	public static MeshList[] Load(byte[] data) { return new MeshList[0]; }
	public static void SetDynamicMesh(Mesh mesh) { }
	public Mesh Build(Mesh mesh) { return mesh; }
	public void BuildDynamicMesh(MeshFilter mf) { }
	public void BuildDynamicMesh(MeshFilter mf, MeshCollider mc) { }
}
