/*
 * Player search tab that sends the entered term to the server and shows the matching users in the
 * scroller. A loading hint shows while waiting, and a no-data hint shows when nothing is found.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using drataVio.core.actions;

    public class PlayerSearchPage : TabPage
    {
        public InputField searchTerm;

        public PlayerSearchScroller playerSearchScroller;

        public GameObject loadingHint;
        public GameObject noData;


        public override string GetTitle()
        {
            return drataVio.models.Models.i18n.Get("playerSearch");
        }


        private void OnEnable()
        {
            searchTerm.text = string.Empty;
            // Each time the tab opens, the term and results are reset. Clearing passes an empty
            // list, which also hides the scroller.
            ClearResults();
            loadingHint.SetActive(false);
            noData.SetActive(true);
        }


        public void StartSearch()
        {
            ClearResults();
            loadingHint.SetActive(true);

            new SearchUsers(searchTerm.text).Run(delegate(SearchUsers.Result result)
            {
                playerSearchScroller.SetData(result.users);
                // The scroll is restarted at the top because the results are a new list.
                playerSearchScroller.ToFirst();
                loadingHint.SetActive(false);
                noData.SetActive(result.users.Count == 0);
            });
        }


        private void ClearResults()
        {
            playerSearchScroller.SetData(new List<drataVio.models.profiles.IUserProfileable>());
        }
    }
}
