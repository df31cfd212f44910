/*
 * Popup announcing that a happening ended, showing the winner's avatar and a three-line message.
 * It plays the feedback sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs
{
	public class HappeningEndFeedback : AbstractFeedback
	{
		public AvatarLogo winnerLogo;
		public Text message;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            var happeningEndEvent = e as HappeningEndEvent;

			SetData(happeningEndEvent.type, happeningEndEvent.winner, happeningEndEvent.winnerScore);

			return this;
		}

		public void SetData(string type, IUserProfile winner, int winnerScore)
		{
			winnerLogo.SetData(winner.image);

			// Bold header made from the end text and the title of the happening type, for example
			// key "happening.<type>.title".
			message.text = (Models.i18n.Get("happening.end")+" "+Models.i18n.Get("happening."+type+".title")).Bold()+"\n";

            message.text += Models.i18n.Get("happening.winner", "winner", winner.name.Bold().Color("#00AA3D"), "points", winnerScore.ToString("N0").Color("#01ADEF")) + "\n";
            // The ranking date comes from the global happening model rather than the event,
            // formatted with "g" as short date and time.
            message.text += Models.i18n.Get("happening.ranking", "end", Models.all.happening.dtEnd.ToString("g").Bold().Color("#01ADEF")) + "\n";

			gameObject.SetActive(true);
		}
	}
}
