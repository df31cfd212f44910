/*
 * Marker component that identifies the NPC logo child. It holds no data.
 */
using UnityEngine;

namespace prefabs {
	public class NpcLogo : MonoBehaviour {}
}
