// Stand-in for Unity's Random: plain math statics written from their callers in src/.
namespace UnityEngine
{
	public static class Random
	{
		// max is excluded; when max <= min, min comes back.
		public static int Range(int min, int max) { return max <= min ? min : System.Random.Shared.Next(min, max); }

		// Both ends can come back.
		public static float Range(float min, float max)
		{
			double t = System.Random.Shared.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
			return (float)(min + (max - min) * t);
		}
	}
}
