// Stand-in for Unity's Bounds: plain value type written from its callers in src/.
using System;

namespace UnityEngine
{
	// An axis-aligned box given by its centre and full size.
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }

		// Whether the ray's line meets the box ahead of its origin; distance is where it enters
		// the box along the ray, negative when the origin is inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			if (!Slab(o.x, d.x, lo.x, hi.x, ref near, ref far)) return false;
			if (!Slab(o.y, d.y, lo.y, hi.y, ref near, ref far)) return false;
			if (!Slab(o.z, d.z, lo.z, hi.z, ref near, ref far)) return false;
			if (far < 0) return false;
			distance = near;
			return true;
		}

		// Narrows [near, far] to where the ray lies between lo and hi on one axis.
		static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			near = Math.Max(near, t1);
			far = Math.Min(far, t2);
			return near <= far;
		}
	}
}
