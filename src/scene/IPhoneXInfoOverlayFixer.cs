/*
 * Exposes a RectTransform and an Animator, assigned in the inspector, with no behaviour of its
 * own.
 */
using UnityEngine;
using prefabs;

namespace scene {

	public class IPhoneXInfoOverlayFixer : MonoBehaviour {

		public RectTransform infoTransform;
		public Animator infoAnimator;
	}

}
