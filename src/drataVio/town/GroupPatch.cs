/*
 * Exposes three sprite layers for other code to set and has no behavior.
 */
using UnityEngine;

namespace drataVio.town
{
	public class GroupPatch: MonoBehaviour
	{
		public SpriteRenderer background, middle, foreground;

	}

}
