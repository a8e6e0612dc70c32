// Stand-in for the Unity engine: MeshFilter, Renderer and MeshRenderer.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MeshFilter : Component
	{
		Mesh m_mesh;
		bool m_owned;

		public Mesh sharedMesh {
			get { return m_mesh; }
			set { m_mesh = value; m_owned = false; }
		}

		public Mesh mesh {
			get {
				if (m_mesh == null) {
					m_mesh = new Mesh();
					m_owned = true;
				}
				else if (!m_owned) {
					Mesh copy = (Mesh)m_mesh.CloneAsset();
					copy.name = m_mesh.name + " Instance";
					m_mesh = copy;
					m_owned = true;
				}
				return m_mesh;
			}
			set { m_mesh = value; m_owned = true; }
		}

		internal override void OnCloned(Dictionary<Object, Object> map)
		{
			m_owned = false;
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool[] m_owned = new bool[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial {
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { SetFirst(value, false); }
		}

		public Material[] sharedMaterials {
			get { return (Material[])m_materials.Clone(); }
			set { SetAll(value, false); }
		}

		public Material material {
			get {
				if (m_materials.Length == 0) return null;
				Instance(0);
				return m_materials[0];
			}
			set { SetFirst(value, true); }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < m_materials.Length; i++) Instance(i);
				return (Material[])m_materials.Clone();
			}
			set { SetAll(value, true); }
		}

		void Instance(int i)
		{
			Material m = m_materials[i];
			if (m_owned[i] || m == null) return;
			Material copy = (Material)m.CloneAsset();
			copy.name = m.name + " (Instance)";
			m_materials[i] = copy;
			m_owned[i] = true;
		}

		void SetFirst(Material m, bool owned)
		{
			if (m_materials.Length == 0) {
				m_materials = new Material[1];
				m_owned = new bool[1];
			}
			m_materials[0] = m;
			m_owned[0] = owned;
		}

		void SetAll(Material[] mats, bool owned)
		{
			m_materials = mats == null ? new Material[0] : (Material[])mats.Clone();
			m_owned = new bool[m_materials.Length];
			for (int i = 0; i < m_owned.Length; i++) m_owned[i] = owned;
		}

		internal override void OnCloned(Dictionary<Object, Object> map)
		{
			m_materials = (Material[])m_materials.Clone();
			m_owned = new bool[m_materials.Length];
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
