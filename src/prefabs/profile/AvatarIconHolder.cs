using System.Collections.Generic;
using UnityEngine;

namespace prefabs.profile
{
    /// <summary>
    /// Holds the avatar item icons, keyed by the item id their sprite is named after. Works like
    /// ResourceHolder, but per instance.
    /// </summary>
    public class AvatarIconHolder : MonoBehaviour {
        public delegate void LoadResourceDelegate(AvatarIconHolder resources);
        private LoadResourceDelegate _loadResource;
        private bool _loaded;

        public Sprite[] avatarIcons;
        public Dictionary<int, Sprite> avatarIconsNamed;

        /// <summary>
        /// Subscribers added after loading are called at once and never stored; earlier ones are
        /// queued until OnEnable.
        /// </summary>
        public event LoadResourceDelegate LoadResourceEvent {
            add {
                if (_loaded) {
                    value(this);
                } else {
                    _loadResource += value;
                }
            }
            remove {
                _loadResource -= value;
            }
        }

        /// <summary>
        /// Sprite names must parse as integers, e.g. "12".
        /// </summary>
        private void OnEnable() {
            avatarIconsNamed = new Dictionary<int, Sprite>(avatarIcons.Length);
            foreach (var sprite in avatarIcons) {
                avatarIconsNamed.Add(int.Parse(sprite.name), sprite);
            }
            _loaded = true;
            if (_loadResource != null) {
                _loadResource(this);
                _loadResource = null;
            }
        }
    }
}
