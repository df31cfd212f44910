/*
 * While enabled, each Town change shows the next-list button only when Models.town.next has
 * entries and writes their count; both values come from Models.town, not from the event.
 */
using drataVio.models;
using UnityEngine.UI;
using UnityEngine;
namespace prefabs {
    public class NextlistToggler : MonoBehaviour
    {
        public Button _buttonNextlist;
        public Text _nextItemCount;

        private void OnEnable()
        {
            ChangeEventSource<Town>.Changed += OnTownChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> args) {
            Refresh();
        }

        private void Refresh() {
            _buttonNextlist.gameObject.SetActive(Models.town.next.Count > 0);
            _nextItemCount.text = Models.town.next.Count.ToString();
        }
    }
}
