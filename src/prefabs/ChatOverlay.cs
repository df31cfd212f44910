using UnityEngine;

namespace prefabs
{
    public class ChatOverlay : MonoBehaviour
    {
        public bool IsOpen() { return false; }
        public void ToggleChat() { }
    }
}
