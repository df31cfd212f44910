/*
 * Revenge tab that requests the possible revenges each time it is enabled. It shows a loading hint
 * until the answer arrives and a no-data hint when the list is empty.
 */
namespace prefabs
{
    using UnityEngine;
    using drataVio.core;
    using drataVio.models;
    using drataVio.core.actions;

    public class RevengesPage : TabPage
    {
        public BattleReportsPage brp;
        public GameObject scrollArea;
        public GameObject battleEntryPrefab;
        public RevengeScroller revengeScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;


        public override string GetTitle()
        {
            return drataVio.models.Models.i18n.Get("battleReports.revenge");
        }


        private void OnEnable()
        {
            revengeScroller.SetActive(false);
            loadingHint.SetActive(true);

            new GetPossibleRevenges().Run(delegate(GetPossibleRevenges.Result result)
            {
                revengeScroller.SetData(result.battles);
                // An empty result leaves the scroller hidden and not restarted, so only the
                // no-data hint is visible.
                if (result.battles.Count > 0)
                {
                    revengeScroller.Refresh();
                    revengeScroller.SetActive(true);
                }
                loadingHint.SetActive(false);
                noDataHint.SetActive(result.battles.Count == 0);
            });
        }
    }
}
