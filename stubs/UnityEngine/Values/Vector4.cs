// Stand-in for Unity's Vector4: plain value type written from its callers in src/.
namespace UnityEngine
{
	// src reads it as a sprite's border: x left, y bottom, z right, w top.
	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}
}
