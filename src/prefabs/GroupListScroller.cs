/*
 * Feeds search results into the InfiniteScroll on the same object. SetData must come before
 * OnPostSetupItems and OnUpdateItem, since both read the list's count. OnPostSetupItems hooks
 * OnUpdateItem, makes the parent ScrollRect elastic and sizes the content to fit every row.
 * Recycled row objects are then filled or hidden by index as they scroll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs
{
    [RequireComponent(typeof(InfiniteScroll))]
    public class GroupListScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private List<SearchGroup.GroupInfo> _data;

        public void SetData(List<SearchGroup.GroupInfo> data)
        {
            _data = data;
        }

        public void ToFirst()
        {
            GetComponent<InfiniteScroll>().Restart(Vector2.up);
        }


        public void OnPostSetupItems()
        {
            var infScroll = GetComponent<InfiniteScroll>();

            infScroll.onUpdateItem.AddListener(OnUpdateItem);

            var scrollRect = transform.parent.GetComponent<ScrollRect>();
            scrollRect.movementType = ScrollRect.MovementType.Elastic;

            var rectTransform = GetComponent<RectTransform>();
            var size = rectTransform.sizeDelta;
            // Content height is the item size times the row count, e.g. 80 × 25 groups = 2000; a
            // later SetData does not resize it here.
            size.y = infScroll.ItemScale * _data.Count;
            rectTransform.sizeDelta = size;
        }

        public void OnUpdateItem(int index, GameObject obj)
        {
            // Row objects whose index falls outside the data are hidden instead of showing stale
            // entries.
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                obj.GetComponent<GroupListEntry>().SetData(_data[index]);
            }
        }
    }
}
