/*
 * Holds the three fixed camera poses that the group war battle pans between and turns on the bloom
 * and vignette effects when the camera starts. The battle controller reads these presets when
 * panning, and the town controller sets the start preset at init. Positions and rotations are the
 * same values as the challenge presets, so editing one set leaves the other unchanged.
 */
using UnityEngine;
using scene;
using drataVio.models;
using UnityStandardAssets.ImageEffects;

namespace drataVio.town
{
	public class GroupWarTownCameraController: ACameraController
	{
		public BloomOptimized bloomFilter;
		public VignetteAndChromaticAberration vignetteFilter;

		/// <summary>
		/// All presets are locked and pan at speed 0.7; fov is 45, 30 and 45.
		/// </summary>
		public static readonly CameraState STATE_BATTLE_START = new CameraState (
			new Vector3 (-18.86565f, 21.31306f, 179.5066f),
			Quaternion.Euler (55.9756f, -145.4544f, 18.5175f),
			fieldOfView: 45,
			animationSpeed: 0.7f,
			locked: true);
		public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState (
			new Vector3 (-25.40237f, 20.09786f, 176.5524f),
			Quaternion.Euler (51.26200f, 163.3961f, -08.65430f),
			fieldOfView: 30,
			animationSpeed: 0.7f,
			locked: true);

		public static readonly CameraState STATE_BATTLE_END = new CameraState (
			new Vector3 (-26.60258f, 10.37532f, 159.7727f),
			Quaternion.Euler (36.18052f, 90.62902f, 325.6661f),
			fieldOfView: 45,
			animationSpeed: 0.7f,
			locked: true);

		/// <summary>
		/// Both effects are enabled here, so they are on once the camera starts even if disabled in
		/// the inspector.
		/// </summary>
		void Start()
		{
			bloomFilter.enabled = true;
			vignetteFilter.enabled = true;
		}

	}
}
