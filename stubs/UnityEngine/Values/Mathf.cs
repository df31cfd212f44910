// Stand-in for Unity's Mathf: plain math statics written from their callers in src/.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		// The smallest positive float.
		public const float Epsilon = float.Epsilon;

		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public static float Tan(float radians) { return (float)Math.Tan(radians); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		// t is clamped to [0, 1].
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		// Halves go to the even neighbour: 2.5 gives 2, 3.5 gives 4.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}
}
