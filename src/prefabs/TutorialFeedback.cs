using UnityEngine;
using UnityEngine.UI;
using drataVio.tutorial;

namespace prefabs
{
	/// <summary>
	/// A tutorial step in the feedback queue: its text, spoken by the male or female speaker. The
	/// button continues the step and moves the queue on.
	/// </summary>
	public class TutorialFeedback : MonoBehaviour
	{
		public Text text;
		public GameObject maleSpeaker;
		public GameObject femaleSpeaker;
		public Button button;

		private ATutorialStep _step;
		public ATutorialStep step { get { return _step; } }

		void Awake()
		{
			button.onClick.AddListener(OnContinue);
		}

		/// <summary>
		/// Like the other popups, the sound plays when the step is shown, not when it is queued.
		/// </summary>
		void OnEnable()
		{
			if (_step != null && !_step.noSound)
				scene.audio.Sound.FEEDBACK.Play();
		}

		public void SetData(ATutorialStep step)
		{
			_step = step;
			text.text = step.text;
			maleSpeaker.SetActive(!step.useFemaleSpeaker);
			femaleSpeaker.SetActive(step.useFemaleSpeaker);
		}

		/// <summary>
		/// The successors are already queued behind this step by AddTutorialStep.
		/// </summary>
		public void OnContinue()
		{
			_step.Continue();
			scene.ui.UiController.overlay.feedback.Next();
		}
	}
}
