/*
 * Presents search results as pooled PlayerSearchResultEntry rows in an InfiniteScroll, giving each
 * row the shared list plus its index.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.models.profiles;

    [RequireComponent(typeof(InfiniteScroll))]
    public class PlayerSearchScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private List<IUserProfileable> _data;


        public void SetData(List<IUserProfileable> data)
        {
            _data = data;
            // The scroller's own object is hidden for an empty list, which is how clearing the
            // results hides it.
            gameObject.SetActive(_data.Count > 0);
        }


        public void ToFirst()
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
            // Content height is one item size per result, so the scrolled area matches the list
            // length.
            sd.y = scroll.ItemScale * _data.Count;
            rt.sizeDelta = sd;
        }


        public void OnUpdateItem(int index, GameObject obj)
        {
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                // The list itself is passed along with the index, so friend actions in a row can
                // replace entries in it.
                obj.GetComponent<PlayerSearchResultEntry>().Init(_data, index);
            }
        }
    }
}
