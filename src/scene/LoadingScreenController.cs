/*
 * Drives the loading screen: StartGame loads the Game scene asynchronously in a coroutine run on
 * App.instance, recording the operation's progress, while Update eases the slider toward the
 * higher of that value and its own, capped at 99%, and blanks the text while an error is shown.
 */
using drataVio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

namespace scene {

	public class LoadingScreenController : MonoBehaviour {

		private const float MAX_FAKE_PROGRESS = 0.99f;

		public ErrorController errorController;
		public GameObject lowMemoryWarning;
		public Text txtProgress;
		public Slider slider;

		public delegate void LoadingCompletedDelegate();

		private float _realProgress;

		private void Awake() {
			slider.value = 0;
			txtProgress.text = slider.value.ToString("P0");
		}

		private void Update () {

			if (errorController.IsShowingError()) {
				txtProgress.text = string.Empty;
				return;
			}

			// slowly walk up to 99% even if asset loading is not finished yet
			var progress = Mathf.Max(_realProgress, slider.value);
			// Each frame closes 30% per second of the gap to 1: at progress 0.5 and deltaTime 0.1
			// the next value is 0.5 + 0.1 × 0.5 × 0.3 = 0.515, and it never passes 0.99.
			var nextProgress = Mathf.Min(
				MAX_FAKE_PROGRESS,
				progress + (Time.deltaTime * ((1 - progress) * 0.3f))
			);
			slider.value = nextProgress;
			txtProgress.text = nextProgress.ToString("P0");
		}

		public void StartGame(LoadingCompletedDelegate loadingCompletedDelegate = null) {
			// load rest of the game
			App.instance.StartCoroutine(DoStart(loadingCompletedDelegate));
		}

		private IEnumerator DoStart(LoadingCompletedDelegate loadingCompletedDelegate) {
			// load game without blocking this thread
			AsyncOperation op = SceneManager.LoadSceneAsync("Game");
			while (!op.isDone) {
				_realProgress = op.progress;
				yield return null;
			}
			// Called only once the operation reports isDone, after the last progress value has
			// been recorded.
			if (loadingCompletedDelegate != null) {
				loadingCompletedDelegate();
			}
		}
	}

}
