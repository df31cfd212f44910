/*
 * Shows a localized message chosen by an UnlockChallengeEvent's change type, and plays the
 * feedback sound each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class UnlockChallengeFeedback : AbstractFeedback
	{
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			SetData((e as UnlockChallengeEvent).changeType);
			return this;
		}

		/// <summary>
		/// The change type picks the message, e.g. "feedback.message.unlockChallenge.unlock".
		/// </summary>
		public void SetData(string changeType)
		{
			text.text = Models.i18n.Get("feedback.message.unlockChallenge." + changeType);
		}
	}
}
