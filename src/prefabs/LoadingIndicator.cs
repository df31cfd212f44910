/*
 * Shows a loading animation for server requests by counting the open ones. The first Show starts a
 * 0.3 s delay before the animation appears. Hide cancels that delay and hides the animation once
 * the count is back to zero, so requests that end within 0.3 s show nothing.
 */
using System.Collections;
using drataVio;
using UnityEngine;

namespace prefabs {
    public class LoadingIndicator : MonoBehaviour
    {
        public GameObject _animation;
        private int _views;

        private Coroutine _delayedShowActive;

        private void Awake() {
            App.OnStartRequest += Show;
            App.OnEndRequest += Hide;
        }

        public void Show() {
            ++_views;
            if (_views > 0 && _delayedShowActive == null) {
                _delayedShowActive = StartCoroutine(DelayedShow());
            }
        }

        private IEnumerator DelayedShow() {
            yield return new WaitForSeconds(0.3f);
            _animation.SetActive(true);
            _delayedShowActive = null;
        }

        public void Hide() {
            --_views;
            if (_views == 0) {
                if (_delayedShowActive != null)
                {
                    StopCoroutine(_delayedShowActive);
                    _delayedShowActive = null;
                }

                _animation.SetActive(false);
            }
        }
    }
}
