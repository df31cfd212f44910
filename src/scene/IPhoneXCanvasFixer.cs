/*
 * Exposes one RectTransform, assigned in the inspector, and defines no behaviour of its own.
 */
using UnityEngine;

namespace scene {

	public class IPhoneXCanvasFixer : MonoBehaviour {

		public RectTransform panel;
	}

}
