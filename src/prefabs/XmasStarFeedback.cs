/*
 * Shows star progress as a slider and a localized message with both counts, and plays the feedback
 * sound on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class XmasStarFeedback : AbstractFeedback
	{
		public Text text;
		public Slider progress;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			var xmasStarEvent = e as XmasStarEvent;
			SetData(xmasStarEvent.stars, xmasStarEvent.needed);
			return this;
		}

		public void SetData(int stars, int needed)
		{
			// The maximum is set first because the slider clamps its value to its range; with
			// stars 7 and needed 10 the slider is 70% full.
			progress.maxValue = needed;
			progress.value = stars;
			text.text = Models.i18n.Get("feedback.message.xmasStar", "stars", stars, "needed", needed);
		}
	}
}
