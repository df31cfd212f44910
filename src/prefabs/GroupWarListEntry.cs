using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;

namespace prefabs
{
    /// <summary>
    /// One war in the group's war list; a tap opens its result.
    /// </summary>
    public class GroupWarListEntry : MonoBehaviour
    {
        public Logo opponentLogo;
        public Text opponentName;
        public Text time;
        public Text score;
        public Text result;

        private int _warID;

        public void SetData(GetGroupWars.GroupWarEntry entry)
        {
            _warID = entry.warID;

            opponentLogo.SetData(entry.opponent, true);
            opponentName.text = entry.opponent.GroupText();
            time.text = entry.dtStart.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
            score.text = entry.points.ToString("N0") + " : " + entry.opponentPoints.ToString("N0");
            // A running war has no result yet; a draw counts as lost, as in IsVictory.
            result.text = Models.i18n.Get(entry.IsActive() ? "active" : entry.IsVictory() ? "win" : "lose");
        }

        public void ShowResult()
        {
            new GetGroupWarInfo(_warID).Run(r => {
                UiController.overlay.ShowFullscreen<GroupWarResult>("groupWarResult", page => page.SetData(r.warInfo, false));
            });
        }
    }
}
