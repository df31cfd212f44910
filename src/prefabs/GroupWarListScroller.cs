using System.Collections.Generic;
using drataVio.core.actions;
using UnityEngine;

namespace prefabs
{
    [RequireComponent(typeof(InfiniteScroll))]
    public class GroupWarListScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        private List<GetGroupWars.GroupWarEntry> _data;

        public void SetData(List<GetGroupWars.GroupWarEntry> data) { _data = data; }
        public void ToFirst() { }
        public void OnPostSetupItems() { }
        public void OnUpdateItem(int index, GameObject obj) { }
    }
}
