// Stand-in for the Unity engine: Mesh.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color32[] m_colors = new Color32[0];
		List<int[]> m_submeshes = new List<int[]> { new int[0] };
		Bounds m_bounds;

		public Mesh() { }

		public Vector3[] vertices {
			get { return (Vector3[])m_vertices.Clone(); }
			set {
				Vector3[] v = value ?? new Vector3[0];
				foreach (int[] tris in m_submeshes)
					foreach (int i in tris)
						if (i >= v.Length) {
							Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
							return;
						}
				if (v.Length != m_vertices.Length) {
					if (m_uv.Length > 0) Array.Resize(ref m_uv, v.Length);
					if (m_colors.Length > 0) Array.Resize(ref m_colors, v.Length);
				}
				m_vertices = (Vector3[])v.Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv {
			get { return (Vector2[])m_uv.Clone(); }
			set { if (CheckLength(value, "uv")) m_uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color32[] colors32 {
			get { return (Color32[])m_colors.Clone(); }
			set { if (CheckLength(value, "colors32")) m_colors = value == null ? new Color32[0] : (Color32[])value.Clone(); }
		}

		/// <summary>
		/// Colours are stored only as Color32 here, so values set through colors come back at
		/// Color32 precision. Unity keeps colours assigned through this property as floats.
		/// </summary>
		public Color[] colors {
			get {
				Color[] c = new Color[m_colors.Length];
				for (int i = 0; i < c.Length; i++)
					c[i] = m_colors[i];
				return c;
			}
			set {
				if (!CheckLength(value, "colors")) return;
				Color32[] c = new Color32[value == null ? 0 : value.Length];
				for (int i = 0; i < c.Length; i++)
					c[i] = value[i];
				m_colors = c;
			}
		}

		public int[] triangles {
			get {
				List<int> all = new List<int>();
				foreach (int[] tris in m_submeshes) all.AddRange(tris);
				return all.ToArray();
			}
			set {
				if (!CheckIndices(value)) return;
				m_submeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
			}
		}

		public int subMeshCount {
			get { return m_submeshes.Count; }
			set {
				if (value < 0) return;
				while (m_submeshes.Count > value) m_submeshes.RemoveAt(m_submeshes.Count - 1);
				while (m_submeshes.Count < value) m_submeshes.Add(new int[0]);
			}
		}

		public Bounds bounds { get { return m_bounds; } }

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_submeshes.Count) {
				Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
				return;
			}
			if (!CheckIndices(triangles)) return;
			m_submeshes[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= m_submeshes.Count) {
				Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
				return new int[0];
			}
			return (int[])m_submeshes[submesh].Clone();
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) {
				m_bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				return;
			}
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (Vector3 v in m_vertices) {
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			m_bounds = new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, (min.z + max.z) * 0.5f),
				new Vector3(max.x - min.x, max.y - min.y, max.z - min.z));
		}

		/// <summary>
		/// Unity's Optimize reorders the triangle and vertex data for faster rendering; in this
		/// stub the body is empty, so the mesh data stays exactly as it was given.
		/// </summary>
		public void Optimize() { }

		// A hint for frequent updates; changes nothing here.
		public void MarkDynamic() { }

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_uv = new Vector2[0];
			m_colors = new Color32[0];
			m_submeshes = new List<int[]> { new int[0] };
			RecalculateBounds();
		}

		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.m_vertices = (Vector3[])m_vertices.Clone();
			m.m_uv = (Vector2[])m_uv.Clone();
			m.m_colors = (Color32[])m_colors.Clone();
			m.m_submeshes = new List<int[]>();
			foreach (int[] tris in m_submeshes) m.m_submeshes.Add((int[])tris.Clone());
			return m;
		}

		bool CheckLength(Array a, string what)
		{
			if (a == null || a.Length == 0 || a.Length == m_vertices.Length) return true;
			Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
			return false;
		}

		bool CheckIndices(int[] tris)
		{
			if (tris == null) return true;
			if (tris.Length % 3 != 0) {
				Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
				return false;
			}
			foreach (int i in tris)
				if (i < 0 || i >= m_vertices.Length) {
					Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
					return false;
				}
			return true;
		}
	}
}
