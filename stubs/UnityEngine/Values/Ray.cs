// Stand-in for Unity's Ray: plain value type written from its callers in src/.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _direction;

		public Vector3 origin;
		// Kept normalized.
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
	}
}
