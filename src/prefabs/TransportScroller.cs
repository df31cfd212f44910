/*
 * Feeds a ware's transport history into an InfiniteScroll. SetData stores the entries and ware
 * type. The scroller then calls OnPostSetupItems, which sizes the content to fit every entry and
 * registers OnUpdateItem to fill recycled row objects. ToFirst restarts at the top, and Refresh
 * restarts at the current scroll position.
 */
using System;
using System.Collections.Generic;
using drataVio.core.actions;
using UnityEngine;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    [RequireComponent(typeof(InfiniteScroll))]
    public class TransportScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        string _type;
        /// <summary>
        /// Must be set through SetData before OnPostSetupItems or OnUpdateItem run, since both read
        /// it.
        /// </summary>
        List<GetTransports.TransportEntry> _data;

        public void SetData(List<GetTransports.TransportEntry> data, string type)
        {
            _data = data;
            _type = type;
        }

        public void ToFirst()
        {
            // In a ScrollRect's normalized position, Vector2.up means the top.
            GetComponent<InfiniteScroll>().Restart(Vector2.up);
        }

        public void Refresh()
        {
            // The parent ScrollRect's current position is kept so restarting does not jump the
            // view.
            Vector2 original = transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition;
            GetComponent<InfiniteScroll>().Restart(original);
        }

        public void OnPostSetupItems()
        {
            InfiniteScroll scroller = GetComponent<InfiniteScroll>();
            scroller.onUpdateItem.AddListener(OnUpdateItem);

            transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

            RectTransform myRect = GetComponent<RectTransform>();
            Vector2 s = myRect.sizeDelta;
            // Content height is item size times entry count. For example, 10 entries with
            // ItemScale 80 gives 800.
            s.y = scroller.ItemScale * _data.Count;

            myRect.sizeDelta = s;
        }

        public void OnUpdateItem(int index, GameObject obj)
        {
            // Recycled rows with no matching entry are hidden instead of showing stale data.
            if (index < 0 || index >= _data.Count) {
                obj.SetActive(false);
                return;
            }

            obj.SetActive(true);
            obj.GetComponent<TransportEntry>().SetData(_data[index], _type);
        }
    }
}
