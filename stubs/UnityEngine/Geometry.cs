// Stand-in for the Unity engine: Rect, Bounds and Ray.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	public struct Bounds
	{
		Vector3 m_center, m_extents;

		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_extents = (max - min) * 0.5f;
			m_center = min + m_extents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		// Slab test of the line o + t*d against the box [lo, hi]: the line is inside for tEnter <= t <= tExit
		// (infinite along a line that crosses no face).
		internal static bool SlabTest(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float tEnter, out float tExit)
		{
			tEnter = float.NegativeInfinity;
			tExit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float a = Math.Min(lo[i], hi[i]), b = Math.Max(lo[i], hi[i]);
				if (d[i] == 0f) {
					if (o[i] < a || o[i] > b) return false;
					continue;
				}
				float t1 = (a - o[i]) / d[i], t2 = (b - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tEnter = Math.Max(tEnter, t1);
				tExit = Math.Min(tExit, t2);
				if (tEnter > tExit) return false;
			}
			return true;
		}
	}

	public struct Ray
	{
		Vector3 m_origin, m_direction;

		public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }

		public Vector3 origin { get { return m_origin; } }
		public Vector3 direction { get { return m_direction; } }
	}
}
