using UnityEngine;
using scene;
using drataVio.models;
using UnityStandardAssets.ImageEffects;

namespace drataVio.town
{
	/// <summary>
	/// Camera for NPC battles, with its own start, middle and end presets.
	/// </summary>
	public class NpcTownCameraController: ACameraController
	{
		public BloomOptimized bloomFilter;
		public VignetteAndChromaticAberration vignetteFilter;

		/// <summary>
		/// All presets are locked and pan at speed 0.7; fov narrows 45, 37, 30 across the
		/// presets.
		/// </summary>
		public static readonly CameraState STATE_BATTLE_START = new CameraState (
			new Vector3 (-17.13036f, 19.57077f, 175.6274f),
			Quaternion.Euler (21.39040f, 65.02390f, -30.6895f),
			fieldOfView: 45,
			animationSpeed: 0.7f,
			locked: true);
		public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState (
			new Vector3 (-10.54391f, 19.12519f, 175.2074f),
			Quaternion.Euler (6.853600f, 49.96490f, -24.04490f),
			fieldOfView: 37,
			animationSpeed: 0.7f,
			locked: true);

		public static readonly CameraState STATE_BATTLE_END = new CameraState (
			new Vector3 (-8.598217f, 17.88427f, 177.3679f),
			Quaternion.Euler (358.7002f, 50.09000f, 336.0377f),
			fieldOfView: 30,
			animationSpeed: 0.7f,
			locked: true);

		void Start ()
		{
			// Turns both image effects on when the camera starts.
			bloomFilter.enabled = true;
			vignetteFilter.enabled = true;
		}

	}
}
