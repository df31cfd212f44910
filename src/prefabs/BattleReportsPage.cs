/*
 * Tab page that loads the player's battles from the server each time it is enabled. It shows a
 * loading hint until the response arrives, then hands the list to the scroller. It also holds the
 * outcome sprites that BattleEntry rows pick by index.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using drataVio.core;
    using drataVio.core.actions;

    public class BattleReportsPage : TabPage
    {
        public BattleReportScroller reportScroller;
        public GameObject loadingHint;
        public Sprite[] stateSprites;


        public override string GetTitle()
        {
            return drataVio.models.Models.i18n.Get("battleReports");
        }


        private void OnEnable()
        {
            // The scroller stays hidden while the request runs, so rows from a previous load are
            // not shown.
            reportScroller.SetActive(false);
            loadingHint.SetActive(true);

            new GetBattles().Run(delegate(GetBattles.Result result)
            {
                FillList(result.battles);
                loadingHint.SetActive(false);
                reportScroller.SetActive(true);
            });
        }


        private void FillList(List<GetBattles.BattleEntry> battles)
        {
            reportScroller.SetData(battles);
            // An empty list is restarted too, which hides the rows of an earlier load.
            reportScroller.Refresh();
        }


        public Sprite GetStateSprite(int index)
        {
            // Any index outside the sprite array is an error rather than a missing image,
            // including the -1 that BattleEntry keeps for an unmatched state.
            if (index < 0 || index >= stateSprites.Length)
            {
                throw new System.InvalidOperationException("sprite index = " + index);
            }

            return stateSprites[index];
        }


        public List<GetBattles.BattleEntry> GetData()
        {
            return reportScroller.GetData();
        }


        public void OnBattleClicked(BattleEntry battleEntry)
        {
            scene.Controllers.battle.ShowBattlePlay(battleEntry.battleID);
        }
    }
}
