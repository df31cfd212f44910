using static drataVio.models.Constants;
using UnityEngine;

namespace prefabs.profile
{
    public class AvatarItemController : MonoBehaviour {
        public AvatarItem item { get; private set; }

        public void Init(AvatarPageController pageController, AvatarItem item) { this.item = item; }
        public void Hide() { gameObject.SetActive(false); }
        public void Show(bool isOwn, bool isActive) { gameObject.SetActive(true); }
    }
}
