/*
 * Group search window. On enable, it shows either the my-group or the create button based on
 * membership. It reruns an empty search unless the field still holds the term of the last results.
 * Search hides the list and the no-data hint and shows a loading hint. When the result arrives, it
 * records the term, feeds the scroller and shows either the list or the no-data hint. ShowGroup
 * and HideResult forward to the result panel.
 */
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;
using UnityEngine.EventSystems;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;

namespace prefabs
{
    public class SearchPage : FullscreenWindow
    {
        public Button myGroup;
        public Button createGroup;
        public GroupListScroller groupListScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;
        public SearchResultGroup result;
        
        public InputField _searchTerm;
        public Text _captionSearch;

        private string _resultsSearchTerm;

        private void Awake()
        {
            _searchTerm.keyboardType = TouchScreenKeyboardType.Default;
            _searchTerm.inputType = InputField.InputType.AutoCorrect;
            _searchTerm.shouldHideMobileInput = false;
        }

        private void OnEnable()
        {
            myGroup.SetActive(Models.user.hasGroup);
            createGroup.SetActive(!Models.user.hasGroup);
            
            // The stored term stays null until the first result. If the field differs, e.g.
            // results for "ab" but "abc" typed, the field is cleared and all groups are fetched.
            if (_resultsSearchTerm == null || _resultsSearchTerm != _searchTerm.text)
            {
                _searchTerm.text = string.Empty;
                Search();
            }
        }

        public void Search()
        {
            // The term is captured before the request, so the stored term matches the results even
            // if the field changes while loading.
            var searchTerm = _searchTerm.text;
            
            groupListScroller.SetActive(false);
            noDataHint.SetActive(false);
            loadingHint.SetActive(true);
            
            new SearchGroup(searchTerm).Run(delegate(SearchGroup.Result result)
            {
                _resultsSearchTerm = searchTerm;
                groupListScroller.SetData(result.groups);
                // The list scrolls back to the top only when there are rows.
                if(result.groups.Count > 0)
                    groupListScroller.ToFirst();
                groupListScroller.SetActive(result.groups.Count > 0);
                
                noDataHint.SetActive(result.groups.Count == 0);
                loadingHint.SetActive(false);
            });
        }

        public void ResetSearch()
        {
            // Nothing is refetched when the shown results already belong to the empty term.
            if (_resultsSearchTerm == string.Empty)
                return;
            _searchTerm.text = string.Empty;
            Search();
        }

        public void ShowGroup(IGroupProfileable group)
        {
            result.DisplayGroup(group);
        }
        
        
        public void HideResult()
        {
            result.SetActive(false);
        }
    }

}
