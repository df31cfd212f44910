/*
 * Popup telling the player their happening result. It shows coins, score and place, turns on one
 * placement badge, and plays the feedback sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace prefabs
{
	public class HappeningWinFeedback : AbstractFeedback
	{
		public Text message;
		public Text amount;
		public GameObject first;
		public GameObject second;
		public GameObject third;
		public GameObject topten;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(drataVio.core.serverEvent.IServerEvent e)
        {
            var happeningWinEvent = e as drataVio.core.serverEvent.HappeningWinEvent;

            // The event's pos becomes the place shown.
            SetData(happeningWinEvent.type, happeningWinEvent.pos, happeningWinEvent.coins, happeningWinEvent.score);

        	return this;
        }

        public void SetData(string type, int place, int coins, int score)
		{
			message.text = (Models.i18n.Get("happening.end")+" "+Models.i18n.Get("happening."+type+".title")).Bold()+"\n";
            // Coins, score and place are each formatted with "N0" as whole numbers with group
            // separators and colored before being put into the localized text.
            message.text += Models.i18n.Get("happening.winner.player", "coins", coins.ToString("N0").Bold().Color("#DE8800"), "score", score.ToString("N0").Color("#01ADEF"), "place", place.ToString("N0").Bold().Color("#CC2123")) + "\n";
			amount.text = coins.ToString("N0");
			// Places 1 to 3 get their own badge. Any other value turns on the top-ten badge.
			if(place == 1)
				first.SetActive(true);
			else if(place == 2)
				second.SetActive(true);
			else if(place == 3)
				third.SetActive(true);
			else
				topten.SetActive(true);

			gameObject.SetActive(true);
		}
	}
}
