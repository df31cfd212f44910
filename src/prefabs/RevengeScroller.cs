/*
 * Feeds the possible revenges into an InfiniteScroll of pooled RevengeEntry rows, one row per
 * entry.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core.actions;

    [RequireComponent(typeof(InfiniteScroll))]
    public class RevengeScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private List<GetPossibleRevenges.RevengeEntry> _data;


        public void SetData(List<GetPossibleRevenges.RevengeEntry> data)
        {
            _data = data;
        }


        public void Refresh()
        {
            // Restarting at the parent ScrollRect's current normalized position keeps the scroll
            // position when the list is reloaded.
            var position = transform.parent.GetComponent<ScrollRect>().normalizedPosition;
            GetComponent<InfiniteScroll>().Restart(position);
        }


        public void OnPostSetupItems()
        {
            var scroll = GetComponent<InfiniteScroll>();

            scroll.onUpdateItem.AddListener(OnUpdateItem);
            transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;


            var rt = GetComponent<RectTransform>();
            var sd = rt.sizeDelta;
            // Content height equals the item size times the entry count; for example, an item size
            // of 80 and 5 entries give 400.
            sd.y = scroll.ItemScale * _data.Count;
            rt.sizeDelta = sd;
        }


        public void OnUpdateItem(int index, GameObject obj)
        {
            // Pooled items outside the list are hidden, so spare pool objects show no empty rows.
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                obj.GetComponent<RevengeEntry>().SetData(_data[index]);
            }
        }
    }
}
