// Stand-in for the Unity engine: Object, the base of everything the engine holds, with Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId = 1;
		static List<Object> s_destroyQueue = new List<Object>();

		int m_id = s_nextId++;
		string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public override int GetHashCode() { return m_id; }

		public override bool Equals(object other) { return this == (other as Object); }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Destroy takes effect at the end of the current frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
		}

		internal static void FlushDestroyQueue()
		{
			while (s_destroyQueue.Count > 0) {
				Object[] list = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in list) {
					if (!o.m_destroyed) o.DestroyNow();
				}
			}
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
			OnDestroyNow();
		}

		internal virtual void OnDestroyNow() {}

		// There is no scene loading in the stand-in, so everything survives anyway.
		public static void DontDestroyOnLoad(Object target) {}

		internal virtual Object CloneAsset()
		{
			return CloneInstance();
		}

		internal Object CloneInstance()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_id = s_nextId++;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = GameObject.CloneTree(go ?? comp.gameObject, map);
			root.name = (go ?? comp.gameObject).name + "(Clone)";
			GameObject.FinishClone(root, map);
			return go != null ? (Object)root : map[comp];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// The components of the type on the active objects of the scene.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects()) {
				Component c = go.activeInHierarchy ? go.GetComponent(type) : null;
				if (c != null) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
