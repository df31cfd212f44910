/*
 * Fades a full-screen image between clear and black over several frames and resolves a promise
 * when done. The fader object is active only while a fade runs, so a fade requested in the
 * meantime is rejected rather than overlapping.
 */
using System;
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui {
	public class ScreenFader : MonoBehaviour {
		public const float FADE_SPEED = 1.8f;
		
		public Image background;

		private IEnumerator DoFade (Color fromColor, Color toColor, IPendingPromise promise) {
			// Progress grows by 1.8 per second of frame time, so a fade takes about 0.56 seconds;
			// the last step may overshoot 1, which Lerp clamps.
			for (float progress = 0f; ; progress += FADE_SPEED * Time.deltaTime) {
				background.color = Color.Lerp(fromColor, toColor, progress);

				if (progress >= 1f) break;
				
				yield return null;
			}
			
			// Deactivating marks the fader idle before the promise resolves, so continuations can
			// start the next fade.
			gameObject.SetActive(false);
			promise.Resolve();
		}

		public IPromise FadeIn () {
			if (gameObject.activeSelf) {
				return Promise.Rejected(new InvalidOperationException("screen fader is still active"));
			}
			
			var promise = new Promise();

			gameObject.SetActive(true);
			StartCoroutine(DoFade(Color.black, Color.clear, promise));

			return promise;
		}

		public IPromise FadeOut () {
			if (gameObject.activeSelf) {
				return Promise.Rejected(new InvalidOperationException("screen fader is still active"));
			}

			var promise = new Promise();

			gameObject.SetActive(true);
			StartCoroutine(DoFade(Color.clear, Color.black, promise));

			return promise;
		}
	}
}
