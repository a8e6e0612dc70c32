// Stand-in for the Unity engine: GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_isAsset;
		bool m_activeSelf = true;
		Transform m_transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			EngineHost.Register(this);
		}

		GameObject(bool clone) {}

		public Transform transform { get { return m_transform; } }

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal bool IsInScene { get { return !m_destroyed && !m_transform.root.gameObject.m_isAsset; } }

		public void SetActive(bool value)
		{
			m_activeSelf = value;
			if (value && activeInHierarchy) AwakeTree();
		}

		public void SetActiveRecursively(bool state)
		{
			m_activeSelf = state;
			foreach (Transform child in m_transform) child.gameObject.SetActiveRecursively(state);
			if (state && activeInHierarchy) AwakeTree();
		}

		// Awake runs once, when a script's object is first active in the hierarchy.
		internal void AwakeTree()
		{
			if (!IsInScene || !activeInHierarchy) return;
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.CallAwake();
			}
			foreach (Transform child in m_transform) child.gameObject.AwakeTree();
		}

		void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.OnAdded();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && IsInScene && activeInHierarchy) mb.CallAwake();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components) {
				if (!c.m_destroyed && c is T) list.Add((T)c);
			}
			foreach (Transform child in m_transform) child.gameObject.CollectInChildren(list, includeInactive);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform child in m_transform) child.gameObject.DestroyNow();
			foreach (Component c in m_components.ToArray()) c.DestroyNow();
			if (m_transform.parent != null) m_transform.parent.m_children.Remove(m_transform);
			m_destroyed = true;
			EngineHost.Unregister(this);
		}

		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(true);
			dst.name = src.name;
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.m_activeSelf = src.m_activeSelf;
			map[src] = dst;
			foreach (Component c in src.m_components) {
				if (c.m_destroyed) continue;
				Component copy = (Component)c.CloneInstance();
				dst.Attach(copy);
				map[c] = copy;
				if (copy is Transform) dst.m_transform = (Transform)copy;
			}
			dst.m_transform.m_parent = null;
			dst.m_transform.m_children = new List<Transform>();
			foreach (Transform child in src.m_transform) {
				Transform t = CloneTree(child.gameObject, map).transform;
				t.m_parent = dst.m_transform;
				dst.m_transform.m_children.Add(t);
			}
			EngineHost.Register(dst);
			return dst;
		}

		internal static void FinishClone(GameObject root, Dictionary<Object, Object> map)
		{
			foreach (Object o in new List<Object>(map.Values)) {
				Component c = o as Component;
				if (c != null && !(c is Transform)) c.OnCloned(map);
			}
			root.AwakeTree();
		}
	}
}
