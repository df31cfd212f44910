/*
 * Quests page: on enable it marks unread quests read if there are any and subscribes to user
 * changes; the quest list is rebuilt from the user's quests on each User.Changed event, not at
 * enable.
 */
using UnityEngine;

using System.Linq;

using drataVio.core.actions;
using drataVio.models;

namespace prefabs {

	public class QuestsPage : Page {
		public QuestScroller questScroller;
		public GameObject loadingHint;

		public override string GetTitle() {
			return Models.i18n.Get("quests");
		}

		void OnEnable() {
			if (Models.user.numUnreadQuests > 0) {
				new MarkQuestsRead().Run();
			}
			User.Changed += OnUserChanged;
		}

		void OnDisable() {
			User.Changed -= OnUserChanged;
		}

		void OnUserChanged(object sender, ChangedArgs<User> args) {
			Refresh ();
		}

		void Refresh() {
			questScroller.gameObject.SetActive(false);
			loadingHint.SetActive(true);

			questScroller.SetData(Models.user.quests.Values.ToList());
			// Scrolling to the top is skipped when there are no quests.
			if (Models.user.quests.Count > 0){
				questScroller.ToFirst();
			}
			loadingHint.SetActive(false);
			questScroller.gameObject.SetActive(true);
		}

	}

}
