using drataVio.core.actions;
using UnityEngine;

namespace prefabs
{
    public class GroupWarDetails : MonoBehaviour
    {
        public void Init(GetGroupWarInfo.GroupWarInfo groupWar) { }
    }
}
