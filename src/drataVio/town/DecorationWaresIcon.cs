/*
 * Spinning icon over a decoration that holds money to collect. It spins while the decoration's
 * wares are below their maximum and stops at a reset pose once full; its mesh is green while the
 * town's money is under its limit and red otherwise. Clicking it sends the transfer action for the
 * decoration at the controller's position, unless the town's money storage is full.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.Wares;
using scene.audio;
using UnityEngine;
using prefabs;

namespace drataVio.town {
	public class DecorationWaresIcon :MonoBehaviour
	{
		public Mesh greenMesh;
		public Mesh redMesh;

		public MeshFilter rotator;

		public DecorationController decorationController;
		private bool _isRotating = true;

		private static Quaternion _startRotation = Quaternion.Euler (-90f, 0f, 0f);

		private void Update ()
		{
			if (!_isRotating) {
				return;
			}
			// 90 times 0.9 gives 81 degrees per second about the local z axis.
			const float degreesPerSecond = +90f * 0.90f;
			rotator.transform.Rotate (0f, 0f, Time.deltaTime * degreesPerSecond);
		}

		public void AdjustColor (int resourceAmount, int resourceMax)
		{
			
			// Equal counts count as full; e.g. 100 of 100 picks the red mesh.
			rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
		}

		public void AdjustRotation (DecorationWares wares)
		{
			if (wares.wares >= wares.maxWares) {
				StopRotation ();
			} else {
				// Restart it if necessary
				if (!_isRotating) {
					// The pose is reset only when restarting after a stop, so an icon that is
					// already spinning is not snapped back.
					rotator.transform.rotation = _startRotation;
				}
				_isRotating = true;
			}
		}

		public void StopRotation ()
		{
			_isRotating = false;
			// Reset the rotation when we stop
			rotator.transform.rotation = _startRotation;
		}

		public void OnClick (Vector2 pos)
		{
			TransferWares (pos);
		}

		private void TransferWares (Vector2 pos)
		{
			// A full storage shows a dialog and leaves the icon visible for a later try.
			if (Models.town.IsStorageFull ("money")) {
				Dialog.Show (Models.i18n.Get ("town.storage.full.title"), Models.i18n.Get ("town.storage.full.text", "resourcename", Models.i18n.Get ("money")));
				return;
			}
			// The icon is hidden before the action runs, so a second click cannot resend it.
			gameObject.SetActive (false);

			// Money before the transfer is kept so the animation shows the gain; e.g. 50 before
			// and 80 after animates 30.
			var old = Models.town.wares ["money"];
			new core.actions.TransferDecorationWares (decorationController.GetPosition ()).Run (a => {
                Sound.TRANSFER_WARES.Play ();
				TransferWaresAni.Animate ("money", Models.town.wares ["money"] - old, pos);
			});
		}
	}
}
