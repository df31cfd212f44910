/*
 * Popup congratulating the player on a new rank. It plays the feedback sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class RankUpFeedback : AbstractFeedback
	{
		public Image rankIcon;
		public Text header;
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

        public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            SetData((e as RankUpEvent).newRank);
            return this;
        }

		/// <summary>
		/// Sets the rank sprite and, in the header, the rank name found by key "rank_" plus the
		/// number, for example "rank_4" for rank 4. The body text gets the user's name.
		/// </summary>
		public void SetData(int newRank)
		{
			rankIcon.sprite = Models.con.GetRankSprite(newRank);
			header.text = Models.i18n.Get("rankUp.header", "rank", Models.i18n.Get("rank_"+newRank));
			text.text = Models.i18n.Get("rankUp.message", "name", Models.user.name);
			gameObject.SetActive(true);
		}
	}
}
