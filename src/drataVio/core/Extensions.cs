using System.Collections.Generic;
using UnityEngine;

namespace drataVio.core
{
	public static class Extensions
	{
		public static void SetActive(this Component component, bool value)
		{
			component.gameObject.SetActive(value);
		}

		/// <summary>
		/// The direct children, in sibling order.
		/// </summary>
		public static IEnumerable<GameObject> Children(this GameObject gameObject)
		{
			foreach (Transform child in gameObject.transform)
				yield return child.gameObject;
		}

		/// <summary>
		/// The hierarchy path, e.g. "Canvas/Window/Logo", for error messages.
		/// </summary>
		public static string GetPath(this GameObject gameObject)
		{
			var parent = gameObject.transform.parent;
			return parent == null ? gameObject.name : parent.gameObject.GetPath() + "/" + gameObject.name;
		}

		public static string GetPath(this Component component)
		{
			return component.gameObject.GetPath();
		}

		/// <summary>
		/// True when the length lies within min and max, both included.
		/// </summary>
		public static bool CheckLength(this string text, int min, int max)
		{
			return text.Length >= min && text.Length <= max;
		}

		/// <summary>
		/// Where the ray's line meets the plane, also behind the ray's origin; a ray parallel to the
		/// plane gives its origin.
		/// </summary>
		public static Vector3 GetIntersection(this Plane plane, Ray ray)
		{
			float enter;
			plane.Raycast(ray, out enter);
			return ray.GetPoint(enter);
		}
	}
}
