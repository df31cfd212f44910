// Stand-in for Unity's RaycastHit: plain value type written from its callers in src/.
namespace UnityEngine
{
	// Filled in by Physics.Raycast; src reads transform, the hit collider's Transform.
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
