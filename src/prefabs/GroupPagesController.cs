/*
 * Fullscreen window that switches between the search, create and own-group pages. Each Show method
 * deactivates the other pages before activating its own. On enable, a user without a group, or
 * with a group result panel still open, gets the search page. Everyone else gets their own group
 * page, which opens the group-wars page once if gotoGroupWarsPage was set.
 */
using UnityEngine;
using scene.ui;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;

namespace prefabs
{
    public class GroupPagesController : FullscreenWindow
    {
        public SearchPage searchPage;
        public CreatePage createPage;
        public MyGroupPage myGroupPage;

        public bool gotoGroupWarsPage;

        private void OnEnable()
        {
            // Checking the result panel keeps a group the user was viewing on screen when the
            // window reopens.
            if (!Models.user.hasGroup || searchPage.result.gameObject.activeSelf)
                ShowSearch();
            else
                ShowMyGroup(gotoGroupWarsPage);
        }

        public void ShowMyGroup(bool showGroupWarsPage = false)
        {
            searchPage.SetActive(false);
            createPage.SetActive(false);
            // The sub-pages are closed first, so the group page always opens on its main view
            // unless group wars are requested.
            myGroupPage.HideGroupWarsPage();
            myGroupPage.HideMemberEditor();
            myGroupPage.SetActive(true);

            if (showGroupWarsPage)
            {
                myGroupPage.ShowGroupWarsPage();
                // The flag is cleared after use, so later enables open the main group view.
                gotoGroupWarsPage = false;
            }
        }

        public void ShowSearch()
        {
            myGroupPage.SetActive(false);
            createPage.SetActive(false);
            searchPage.SetActive(true);
        }

        public void ShowCreate()
        {
            // Users who may not create a group get a tutorial step instead; in either case the
            // search page is left as it is.
            if (Models.user.CanCreateGroup())
            {
                myGroupPage.SetActive(false);
                createPage.SetActive(true);
            }
            else
                UiController.overlay.AddTutorialStep(Tutorial.GroupNoRadomeStep().Reset()).Show();
        }

        public void HideCreate()
        {
            createPage.SetActive(false);
        }

        public void Close()
        {
            UiController.overlay.HideFullscreen();
        }

        public void ShowGroup(IGroupProfileable group)
        {
            searchPage.ShowGroup(group);
        }

    }

}
