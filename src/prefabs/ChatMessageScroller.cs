/*
 * Feeds a list of chat messages to an InfiniteScroll. SetData stores the list and Refresh restarts
 * scrolling downward. The scroll then calls OnPostSetupItems to size the content and OnUpdateItem
 * to fill each pooled row. Data must be set before setup runs, since both callbacks read its
 * count.
 */
using drataVio.models.chat;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    [RequireComponent(typeof(InfiniteScroll))]
    public class ChatMessageScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private System.Collections.Generic.List<Message> _data;

        public void SetData(System.Collections.Generic.List<Message> data)
        {
            _data = data;
        }

        public System.Collections.Generic.List<Message> GetData()
        {
            return _data;
        }

        public void Refresh()
        {
            GetComponent<InfiniteScroll>().Restart(Vector2.down);
        }

        public void OnPostSetupItems()
        {
            InfiniteScroll infiniteScroll = GetComponent<InfiniteScroll>();
            infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

            ScrollRect scrollRect = transform.parent.GetComponent<ScrollRect>();
            scrollRect.movementType = ScrollRect.MovementType.Elastic;

            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 size = rectTransform.sizeDelta;
            // Content height is ItemScale times the message count, for example 40 × 25 = 1000, so
            // the scroll range covers every message.
            size.y = infiniteScroll.ItemScale * _data.Count;
            rectTransform.sizeDelta = size;
        }

        public void OnUpdateItem(int index, GameObject obj)
        {
            // Pooled rows outside the list range are hidden instead of bound.
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
                return;
            }
            obj.SetActive(true);

            ChatWindowMessage chatWindowEntry = obj.GetComponent<ChatWindowMessage>();
            chatWindowEntry.SetData(_data[index]);
        }
    }
}
