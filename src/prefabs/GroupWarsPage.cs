/*
 * Shows the group's war record and a list of its past wars. On each group change, Refresh writes
 * the totals at once from the group model and shows a loading hint. It then requests the war list
 * and, when the result arrives, swaps in either the list or a no-data hint.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs {
	public class GroupWarsPage : MonoBehaviour {

		public GroupWarListScroller listScroller;
		public GameObject loadingHint;
		public GameObject noDataHint;

		public Text groupName;
		public Text gwTotal;
		public Text gwWon;
		public Text gwLost;
		public Text gwRatioText;
		public Image gwRatio;

		void OnEnable() {
			Group.Changed += OnGroupChanged;
		}

		void OnDisable() {
			Group.Changed -= OnGroupChanged;
		}

		void OnGroupChanged (object sender, ChangedArgs<Group> args) {
			Refresh();
		}

		void Refresh() {
			groupName.text = GroupHelpers.GroupText(Models.group);
			listScroller.gameObject.SetActive(false);
			loadingHint.SetActive(true);
			noDataHint.SetActive(false);

			PrepareGroupWarStats();

			new GetGroupWars().Run((result) => {
				if (result.groupWars.Count == 0) {
					loadingHint.SetActive(false);
					noDataHint.SetActive(true);
					listScroller.gameObject.SetActive(false);
				}
				else {
					listScroller.SetData(result.groupWars);
					listScroller.ToFirst();
					loadingHint.SetActive(false);
					listScroller.gameObject.SetActive(true);
				}
			});
		}

		void PrepareGroupWarStats() {
			// Casting to float makes the ratio a real division. For example, 10 total and 7 won
			// give 3 lost and a ratio of 0.7, shown as 70 percent and a 0.7 fill. A total of zero
			// gives 0 instead of dividing by zero.
			var total = (float) Models.group.groupWarsTotal;
			var won = (float) Models.group.groupWarsWon;
			var lost = total - won;
			var ratio = total > 0 ? (won / total) : 0f;
			gwTotal.text = total.ToString("N0");
			gwWon.text = won.ToString("N0");
			gwLost.text = lost.ToString("N0");
			gwRatioText.text = ratio.ToString("P0");
			gwRatio.fillAmount = ratio;
		}
	}
}
