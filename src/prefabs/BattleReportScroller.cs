/*
 * Feeds the list of battle entries into an InfiniteScroll of pooled BattleEntry rows, one row per
 * entry.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core.actions;

    [RequireComponent(typeof(InfiniteScroll))]
    public class BattleReportScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private List<GetBattles.BattleEntry> _data;


        public void SetData(List<GetBattles.BattleEntry> data)
        {
            _data = data;
        }

        public List<GetBattles.BattleEntry> GetData()
        {
            return _data;
        }


        public void Refresh()
        {
            // The scroll restarts at the parent ScrollRect's current normalized position, so
            // reloading the data keeps the user's scroll position.
            var scroll = transform.parent.GetComponent<ScrollRect>().normalizedPosition;
            GetComponent<InfiniteScroll>().Restart(scroll);
        }


        public void OnPostSetupItems()
        {
            var scroll = GetComponent<InfiniteScroll>();

            scroll.onUpdateItem.AddListener(OnUpdateItem);
            transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;


            var rt = GetComponent<RectTransform>();
            var sd = rt.sizeDelta;
            // Content height is one item size per entry: with an ItemScale of 80 and 12 entries it
            // becomes 960.
            sd.y = scroll.ItemScale * _data.Count;
            rt.sizeDelta = sd;
        }


        public void OnUpdateItem(int index, GameObject obj)
        {
            // Pooled items with a negative index or an index past the data are hidden rather than
            // filled.
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                obj.GetComponent<BattleEntry>().SetData(_data[index]);
            }
        }
    }
}
