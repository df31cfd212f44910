/*
 * Lists the town's queued entries, one pooled NextListItem per entry in Models.town.next, and
 * rebuilds the list on every Town change while the page is enabled. Enabling the page also adds
 * and shows the queue tutorial step. Refresh puts the AddTo calls between Mark and Trim and then
 * hands the container and the entries to Utilities.UpdateScrollableHeight.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.tutorial;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class NextListPage : Page
	{
		public NextListItem itemPrefab;
        public LayoutGroup itemContainer;

        private GOPool<NextListItem> _nextListItemPool;

        public override string GetTitle()
        {
			return Models.i18n.Get("nextList");
        }

        void Awake()
        {
            _nextListItemPool = GOPool.Create(itemPrefab);
        }

        void OnEnable()
        {
            UiController.overlay.AddTutorialStep(Tutorial.NextlistStep()).Show();
            ChangeEventSource<Town>.Changed += OnTownChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
        }

        void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            Refresh();
        }

        private void Refresh()
        {
            _nextListItemPool.Mark();
            foreach (Town.NextEntry nextEntry in Models.town.next.Values)
            {
                _nextListItemPool.AddTo(itemContainer).SetData(nextEntry);
            }
			_nextListItemPool.Trim();
            // The scroll height is updated after Trim, from the same collection the items were
            // built from.
            Utilities.UpdateScrollableHeight(itemContainer, Models.town.next);
        }
    }
}
