using UnityEngine;

namespace prefabs
{
    public class MyGroupPage : MonoBehaviour
    {
        public void ShowGroupWarsPage() { }
        public void HideGroupWarsPage() { }
        public void HideMemberEditor() { }
    }
}
