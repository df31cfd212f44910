/*
 * Lays out the friend list as rows of five in an InfiniteScroll, reserving one place for the
 * add-friend button.
 */
namespace prefabs
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.models;

    [RequireComponent(typeof(InfiniteScroll))]
    public class FriendlistScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private int _max;
        private List<User.Friend> _data;


        public void SetData(List<User.Friend> data)
        {
            // The row count treats the button as one extra item. For example, 9 friends give
            // ceil(10 / 5) = 2 rows, and an empty list still gives one row holding only the
            // button.
            _max = (int)Math.Ceiling((data.Count + 1) / 5d);
            _data = data;
        }


        public void Refresh()
        {
            GetComponent<InfiniteScroll>().Restart(Vector2.up);
        }


        public void OnPostSetupItems()
        {
            var scroll = GetComponent<InfiniteScroll>();

            scroll.onUpdateItem.AddListener(OnUpdateItem);
            transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;

            var rt = GetComponent<RectTransform>();
            var sd = rt.sizeDelta;
            sd.y = scroll.ItemScale * _max;
            rt.sizeDelta = sd;
        }


        public void OnUpdateItem(int index, GameObject obj)
        {
            if (index < 0 || index >= _max)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                // Slots are shifted by one for the button. Row 0 gets start -1 and friends 0 to 3,
                // and row 1 gets friends 4 to 8, with end capped at the list size.
                var start = (index * 5) - 1;
                var end = Math.Min(start + 5, _data.Count);
                obj.GetComponent<FriendlistRowEntity>().SetData(_data, start, end);
            }
        }
    }
}
