/*
 * Feeds a list of group wars to an InfiniteScroll of recycled rows. OnPostSetupItems subscribes
 * OnUpdateItem and stretches the content to one ItemScale per entry. The scroll then calls
 * OnUpdateItem, which fills a row from the stored list or hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;

namespace prefabs
{
    /// <summary>
    /// Feeds the group's wars to the InfiniteScroll; SetData must come before setup, because the
    /// content height is based on the entry count.
    /// </summary>
    [RequireComponent(typeof(InfiniteScroll))]
    public class GroupWarListScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private List<GetGroupWars.GroupWarEntry> _data;

        public void SetData(List<GetGroupWars.GroupWarEntry> data)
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

            transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;

            var rectTransform = GetComponent<RectTransform>();
            var size = rectTransform.sizeDelta;
            // With an ItemScale of 100 and 12 wars, the content is 1200 high, so the scroll range
            // covers every entry while only a few row objects exist.
            size.y = infScroll.ItemScale * _data.Count;
            rectTransform.sizeDelta = size;
        }

        public void OnUpdateItem(int index, GameObject obj)
        {
            // Rows placed past either end of the list are hidden, not left showing an earlier
            // entry.
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                obj.GetComponent<GroupWarListEntry>().SetData(_data[index]);
            }
        }
    }
}
