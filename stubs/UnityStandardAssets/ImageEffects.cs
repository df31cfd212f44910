// Stand-in for Unity's standard-assets image effects: plain Behaviours; nothing renders, so an
// effect holds only the fields its callers set.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour { }
	public class VignetteAndChromaticAberration : MonoBehaviour { }
}
