using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle characters the native core places: character n is a Transform in the world of the 3D
/// camera, made when first named.
/// </summary>
public static class NativeManager
{
	public class MeshChara
	{
		public Transform m_chara;
	}

	static Dictionary<int, MeshChara> s_meshCharas = new Dictionary<int, MeshChara>();

	public static MeshChara GetMeshChara(int n)
	{
		MeshChara chara;
		if (!s_meshCharas.TryGetValue(n, out chara)) {
			chara = new MeshChara();
			chara.m_chara = new GameObject("MeshChara" + n).transform;
			s_meshCharas[n] = chara;
		}
		return chara;
	}

	/// <summary>
	/// The native core puts character n at a world position.
	/// </summary>
	public static void SetCharaPosition(int n, Vector3 pos)
	{
		GetMeshChara(n).m_chara.position = pos;
	}
}
