/*
 * Shows the medal grid, one Medal per id from 0 to 22, and lights up those the user has reached.
 */
using System.Collections.Generic;
using drataVio.core;
using UnityEngine;

namespace prefabs.profile
{
    public class MedalsPageController : MonoBehaviour, IProfilePage {

        public GameObject medalsContainer;
        public Medal medalPrefab;

        public ProfilePagesController _parent;

        private List<Medal> _medals;

        void Awake() {
            _medals = new List<Medal>();
            // The 23 medals are built once in Awake; RefreshUser only reapplies the lock state.
            for (int i = 0; i <= 22; i++) {
                Medal item = medalsContainer.AddInstance(medalPrefab);
                item.SetData(i);
                _medals.Add(item);
            }
            RefreshMedals();
        }

        public void RefreshUser() {
            RefreshMedals();
        }

        public void RefreshGroup() {
            // do nothing
        }

        void RefreshMedals() {
            foreach (Medal medal in _medals) {
                // A medal is unlocked when its id is below the user's iteration, so iteration 3
                // unlocks ids 0, 1 and 2.
                medal.Unlocked(medal.medalID < _parent.user.iteration);
            }
        }

        public void BackToProfile() {
            _parent.ShowProfile();
        }
    }
}
