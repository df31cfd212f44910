using System.Collections.Generic;
using UnityEngine;

namespace prefabs.profile
{
    public class AvatarIconHolder : MonoBehaviour {
        public delegate void LoadResourceDelegate(AvatarIconHolder resources);
        public event LoadResourceDelegate LoadResourceEvent;

        public Sprite[] avatarIcons;
        public Dictionary<int, Sprite> avatarIconsNamed;
    }
}
