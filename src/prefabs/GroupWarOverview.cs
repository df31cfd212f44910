/*
 * Fills a summary panel for a finished group war from one war-info object. Init stores that object
 * and then runs six setters in turn, each writing one block of UI references from the shared
 * stored war. The blocks cover the time span, both sides' points and hall-of-fame points with win
 * or loss images, both group names and logos, and three featured players (top points, top kills,
 * top ops). Player names are coloured by comparing the player's group ID with the current user's
 * group. Init must run before any setter, since they all read the stored war.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs {
	public class GroupWarOverview : MonoBehaviour {

		public Sprite victoryImage;
		public Sprite defeatImage;

		public Color myColor;
		public Color opponentColor;
		
		public Text time;
		public Text duration;

		public Logo myLogo;
		public Text myName;
		public Text myScore;
		public Text myHof;
		public Image myResult;

		public Logo opponentLogo;
		public Text opponentName;
		public Text opponentScore;
		public Text opponentHof;
		public Image opponentResult;
		
		public Text bestScore;
		public Logo bestUser;
		public Logo bestGroup;
		public Text bestName;
		public Text bestRankName;
		public Image bestRankIcon;

		public Text killsScore;
		public Logo killsUser;
		public Logo killsGroup;
		public Text killsName;
		public Text killsRankName;
		public Image killsRankIcon;

		public Text activeScore;
		public Logo activeUser;
		public Logo activeGroup;
		public Text activeName;
		public Text activeRankName;
		public Image activeRankIcon;
		GetGroupWarInfo.GroupWarInfo _groupWar;

		/// <summary>
		/// Runs once before the first frame and only colours the two group name labels; the
		/// featured-player name colours are set in the setters instead.
		/// </summary>
		private void Start() {
			myName.color = myColor;
			opponentName.color = opponentColor;
		}

		/// <summary>
		/// Nothing is drawn until this is called. Calling it again with another war overwrites
		/// every label, logo and image the setters write.
		/// </summary>
		public void Init(GetGroupWarInfo.GroupWarInfo groupWar ) {
			_groupWar = groupWar;

			SetTimes();
			SetResults();
			SetGroupInfos();
			SetMVP();
			SetMostDangerous();
			SetMostActive();
		}

		void SetTimes() {
			var start = _groupWar.dtStart.ToLocalTime();
			// dtEnd is nullable and read with .Value, so only a war that has an end time can be
			// shown; otherwise this throws.
			var end = _groupWar.dtEnd.Value.ToLocalTime();
			// On the same local day the end is shown as a short time only, e.g. the natural start
			// text followed by " - 21:30". Across days both ends get the natural form.
			if (start.Date == end.Date) {
				time.text = Utilities.GetNaturalTime(start) +" - "+ end.ToString("t");
			}
			else {
				time.text = Utilities.GetNaturalTime(start) +" - "+ Utilities.GetNaturalTime(end);
			}
			duration.text = "(" + Utilities.FormatTime(end - start) + ")";
		}

		void SetResults() {
			myScore.text = _groupWar.points.ToString("N0");
			opponentScore.text = _groupWar.opponentPoints.ToString("N0");
			myHof.text = Models.i18n.Get("groupWarHofPoints", "points", _groupWar.hofPoints.ToString("N0"));
			opponentHof.text = Models.i18n.Get("groupWarHofPoints", "points", _groupWar.opponentHofPoints.ToString("N0"));

			// Any result that is not a victory gives the local group the defeat image and the
			// opponent the victory image.
			if (_groupWar.IsVictory()) {
				myResult.sprite = victoryImage;
				opponentResult.sprite = defeatImage;
			}
			else {
				myResult.sprite = defeatImage;
				opponentResult.sprite = victoryImage;
			}
		}

		void SetGroupInfos() {
			myName.text = Models.group.name;
			myLogo.SetData(Models.group);

			opponentName.text = _groupWar.opponent.name;
			opponentLogo.SetData(_groupWar.opponent);
		}

		void SetMVP() {
			var mvp = _groupWar.GetMVP();
			bestName.text = mvp.profile.name;
			// Uses the own colour when the MVP's group ID matches the local group and the opponent
			// colour otherwise, so the name shows which side the player is on.
			bestName.color = mvp.profile.group.groupID == Models.group.groupID ? myColor : opponentColor;
			bestUser.SetData(mvp.profile);
			bestGroup.SetData(mvp.profile.group);
			bestRankIcon.sprite = Models.con.GetRankSprite(mvp.profile.rank);
			bestRankName.text = Models.i18n.Get("rank_" + mvp.profile.rank);
			bestScore.text = mvp.points.ToString("N0");
		}

		void SetMostDangerous() {
			var top = _groupWar.GetMostDangerous();
			killsName.text = top.profile.name;
			killsName.color = top.profile.group.groupID == Models.group.groupID ? myColor : opponentColor;
			killsUser.SetData(top.profile);
			killsGroup.SetData(top.profile.group);
			killsRankIcon.sprite = Models.con.GetRankSprite(top.profile.rank);
			killsRankName.text = Models.i18n.Get("rank_" + top.profile.rank);
			killsScore.text = top.killed.ToString("N0");
		}

		void SetMostActive() {
			var top = _groupWar.GetMostActive();
			activeName.text = top.profile.name;
			activeName.color = top.profile.group.groupID == Models.group.groupID ? myColor : opponentColor;
			activeUser.SetData(top.profile);
			activeGroup.SetData(top.profile.group);
			activeRankIcon.sprite = Models.con.GetRankSprite(top.profile.rank);
			activeRankName.text = Models.i18n.Get("rank_" + top.profile.rank);
			activeScore.text = top.ops.ToString("N0");
		}

		public void SetActive(bool activeSelf) {
			this.gameObject.SetActive(activeSelf);
		}
	}
}
