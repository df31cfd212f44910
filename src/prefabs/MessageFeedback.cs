/*
 * Plain text popup created by FeedbackController.AddFeedbackMessage. When enabled, it runs the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class MessageFeedback : MonoBehaviour
    {
        public Text text;

        private FeedbackController.Callback _callback;

        /// <summary>
        /// Runs each time the object is enabled, so re-enabling it repeats the callback. A null
        /// callback does nothing.
        /// </summary>
        void OnEnable()
        {
            if (_callback != null)
                _callback();
        }

        public void SetData(string message, FeedbackController.Callback callback)
        {
            text.text = message;
            _callback = callback;
        }
    }
}
