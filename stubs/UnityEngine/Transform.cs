// Stand-in for the Unity engine: Transform, the position, rotation, scale and hierarchy of an object.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Matrix4x4 localToWorldMatrix
		{
			get {
				Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Setting the parent keeps the world position, rotation and scale, as in Unity 4.
		public Transform parent
		{
			get { return m_parent; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (value != null && gameObject.activeInHierarchy) gameObject.AwakeTree();
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public int GetChildCount() { return m_children.Count; }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
		/// which throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Translate(float x, float y, float z)
		{
			position += rotation * new Vector3(x, y, z);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
	}
}
