/*
 * One layer of the logo builder that cycles through a sprite bundle. It holds a 1-based index and
 * wraps at both ends, and it tells the parent page after each user step. Init must run before
 * SetActive or stepping, because Refresh reads the bundle.
 */
using UnityEngine;
using UnityEngine.UI;
using scene;

namespace prefabs
{

    public class LogoLayerSelector : MonoBehaviour
    {
        public Text textTitle;
        public Image imgLogo;
        
        private LogoBuilderPage _parent;
        private ResourceHolder.Bundle<int, Sprite> _bundle;
        private int _limit;
        private int _active = 1;

        public int active { get { return _active; } }

        public void Init(LogoBuilderPage parent, ResourceHolder.Bundle<int, Sprite> bundle)
        {
            _parent = parent;
            _bundle = bundle;
            // Indices cycle over 1..Count, e.g. with Count 7, next from 7 gives 1 and previous
            // from 1 gives 7.
            _limit = bundle.Count;
        }

        public void SetActive(int active)
        {
            // SetActive neither checks the range nor notifies the parent; SetLogo refreshes the
            // preview itself after setting all layers.
            _active = active;
            Refresh();
        }

        private void Refresh()
        {
            imgLogo.sprite = _bundle[_active];
        }

        public void ShowNext()
        {
            _active = _active >= _limit ? 1 : _active + 1;
            Refresh();
            _parent.OnLayerUpdated();
        }

        public void ShowPrev()
        {
            _active = _active <= 1 ? _limit : _active - 1;
            Refresh();
            _parent.OnLayerUpdated();
        }

    }
}
