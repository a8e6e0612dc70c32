// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider, MeshCollider and RaycastHit.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public class Collider : Component
	{
		bool IsLive { get { return gameObject != null && gameObject.activeInHierarchy; } }

		// World-space box around the collider; empty when its object is inactive.
		public Bounds bounds { get { return IsLive ? WorldBounds() : new Bounds(); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			if (!IsLive || ray.direction.sqrMagnitude == 0f) return false;
			Vector3 point;
			if (!Intersect(ray, out point)) return false;
			float d = (point - ray.origin).magnitude;
			if (d > distance) return false;
			hit.point = point;
			hit.distance = d;
			return true;
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// Nearest surface point at or ahead of the ray origin, in world space. By default the ray is carried
		// into local space and handed to IntersectLocal; t there is the parameter of the local line o + t*d.
		internal virtual bool Intersect(Ray ray, out Vector3 point)
		{
			point = Vector3.zero;
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
			float t;
			if (!IntersectLocal(o, d, out t)) return false;
			point = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * t);
			return true;
		}

		internal virtual bool IntersectLocal(Vector3 o, Vector3 d, out float t)
		{
			t = 0f;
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

		// Where the line enters the box, or leaves it when it starts inside.
		internal override bool IntersectLocal(Vector3 o, Vector3 d, out float t)
		{
			float tEnter, tExit;
			t = 0f;
			if (!Bounds.SlabTest(o, d, center - size * 0.5f, center + size * 0.5f, out tEnter, out tExit) || tExit < 0f || float.IsInfinity(tExit)) return false;
			t = tEnter >= 0f ? tEnter : tExit;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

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
			return new Bounds(transform.position, new Vector3(r, r, r) * 2f);
		}

		internal override bool Intersect(Ray ray, out Vector3 point)
		{
			point = Vector3.zero;
			Vector3 d = ray.direction, oc = ray.origin - transform.position;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float s = (float)Math.Sqrt(disc);
			float t = -b - s;
			if (t < 0f) t = -b + s;
			if (t < 0f) return false;
			point = ray.origin + d * t;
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
		internal override bool IntersectLocal(Vector3 o, Vector3 d, out float t)
		{
			t = float.PositiveInfinity;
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
				found = true;
			}
			return found;
		}
	}
}
