/*
 * Base for components that show one requirement, given a type and a level.
 */
using UnityEngine;

namespace prefabs {
	public abstract class ARequirement : MonoBehaviour {
		public abstract void SetData(string type, int level);
	}
}
