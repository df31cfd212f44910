using UnityEngine;

namespace prefabs {
	/// <summary>
	/// Marker component used to find the admin emblem child.
	/// </summary>
	public class AdminLogo : MonoBehaviour {}
}
