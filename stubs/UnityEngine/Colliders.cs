// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider, MeshCollider and RaycastHit.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		bool IsLive { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		// World-space box around the collider; empty when the collider is disabled or inactive.
		public Bounds bounds { get { return IsLive ? WorldBounds() : new Bounds(); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			if (!IsLive || ray.direction.sqrMagnitude == 0f) return false;
			Vector3 point, normal;
			if (!Intersect(ray, out point, out normal)) return false;
			float d = (point - ray.origin).magnitude;
			if (d > distance) return false;
			hit.point = point;
			hit.normal = normal;
			hit.distance = d;
			hit.collider = this;
			return true;
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// Nearest surface point at or ahead of the ray origin, in world space. By default the ray is carried
		// into local space and handed to IntersectLocal; t there is the parameter of the local line o + t*d.
		internal virtual bool Intersect(Ray ray, out Vector3 point, out Vector3 normal)
		{
			point = normal = Vector3.zero;
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
			float t;
			Vector3 n;
			if (!IntersectLocal(o, d, out t, out n)) return false;
			point = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * t);
			// Normals go to world space through the inverse transpose of the local-to-world matrix.
			normal = w2l.transpose.MultiplyVector(n).normalized;
			return true;
		}

		internal virtual bool IntersectLocal(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal static Bounds TransformBox(Matrix4x4 m, Vector3 lo, Vector3 hi)
		{
			Bounds b = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
			for (int i = 1; i < 8; i++) {
				b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds()
		{
			return TransformBox(transform.localToWorldMatrix, center - size * 0.5f, center + size * 0.5f);
		}

		internal override bool IntersectLocal(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			float tEnter, tExit;
			int enterAxis, exitAxis;
			if (!Bounds.SlabTest(o, d, center - size * 0.5f, center + size * 0.5f, out tEnter, out tExit, out enterAxis, out exitAxis)) return false;
			if (tExit < 0f) return false;
			int axis;
			float sign;
			if (tEnter >= 0f) {
				t = tEnter; axis = enterAxis; sign = -1f;
			} else {
				t = tExit; axis = exitAxis; sign = 1f;
			}
			if (axis < 0) return false;
			normal[axis] = d[axis] > 0f ? sign : -sign;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		Vector3 WorldCenter { get { return transform.localToWorldMatrix.MultiplyPoint3x4(center); } }

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius;
			return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
		}

		internal override bool Intersect(Ray ray, out Vector3 point, out Vector3 normal)
		{
			point = normal = Vector3.zero;
			Vector3 c = WorldCenter, d = ray.direction, oc = ray.origin - c;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float s = (float)Math.Sqrt(disc);
			float t = -b - s;
			if (t < 0f) t = -b + s;
			if (t < 0f) return false;
			point = ray.origin + d * t;
			normal = r > 0f ? (point - c) / r : -d;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		// Takes the mesh of the object's MeshFilter when added, as the engine does.
		internal override void OnAdded()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null) sharedMesh = filter.sharedMesh;
		}

		internal override Bounds WorldBounds()
		{
			Vector3[] verts = sharedMesh != null ? sharedMesh.vertices : null;
			if (verts == null || verts.Length == 0) return base.WorldBounds();
			Vector3 lo = verts[0], hi = verts[0];
			for (int i = 1; i < verts.Length; i++) {
				lo = Vector3.Min(lo, verts[i]);
				hi = Vector3.Max(hi, verts[i]);
			}
			return TransformBox(transform.localToWorldMatrix, lo, hi);
		}

		// Moller-Trumbore against every triangle, front and back faces alike.
		internal override bool IntersectLocal(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = float.PositiveInfinity;
			normal = Vector3.zero;
			if (sharedMesh == null) return false;
			Vector3[] verts = sharedMesh.vertices;
			int[] tris = sharedMesh.triangles;
			if (verts == null || tris == null) return false;
			bool found = false;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				int i0 = tris[i], i1 = tris[i + 1], i2 = tris[i + 2];
				if ((uint)i0 >= (uint)verts.Length || (uint)i1 >= (uint)verts.Length || (uint)i2 >= (uint)verts.Length) continue;
				Vector3 v0 = verts[i0], e1 = verts[i1] - v0, e2 = verts[i2] - v0;
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (det == 0f) continue;
				float inv = 1f / det;
				Vector3 s = o - v0;
				float u = Vector3.Dot(s, p) * inv;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(d, q) * inv;
				if (v < 0f || u + v > 1f) continue;
				float tt = Vector3.Dot(e2, q) * inv;
				if (tt < 0f || tt >= t) continue;
				t = tt;
				normal = Vector3.Cross(e1, e2);
				found = true;
			}
			if (found && Vector3.Dot(normal, d) > 0f) normal = -normal;
			return found;
		}
	}
}
