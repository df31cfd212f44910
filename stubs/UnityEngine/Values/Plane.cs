// Stand-in for Unity's Plane: plain value type written from its callers in src/.
using System;

namespace UnityEngine
{
	// The points p with Dot(normal, p) + distance == 0.
	public struct Plane
	{
		Vector3 _normal;
		float _distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			_normal = inNormal.normalized;
			_distance = -Vector3.Dot(_normal, inPoint);
		}

		// enter is the distance along the ray to the plane. A ray parallel to the plane gives
		// false and 0; a plane behind the ray gives false and the negative distance.
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, _normal);
			if (Math.Abs(along) < 1e-6f)
			{
				enter = 0;
				return false;
			}
			enter = -(Vector3.Dot(ray.origin, _normal) + _distance) / along;
			return enter > 0;
		}
	}
}
