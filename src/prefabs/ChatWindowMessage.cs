using drataVio.models.chat;
using UnityEngine;

namespace prefabs
{
    public class ChatWindowMessage : MonoBehaviour
    {
        public void SetData(Message message) { }
    }
}
