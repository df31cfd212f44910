/*
 * Shows the user's rank sprite and progress. Subscribing waits for the UI initialized event, and a
 * User change redraws only on the first event or when rankPoints changed.
 */
using drataVio.models;
using scene.ui;
using UnityEngine.UI;
using UnityEngine;

namespace prefabs {
    public class RankBar : MonoBehaviour
    {
        public Slider slider;
        public Image image;

        private void OnEnable()
        {
            UiController.InitializedEvent += () => ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> args) {
            var oldUser = args.Old;
            var newUser = args.Now;

            if (oldUser != null && oldUser.rankPoints == newUser.rankPoints) {
                return;
            }

            Refresh();
        }

        private void Refresh() {
            // Reads Models.user rather than the event snapshot; rankProgress is cast to float for
            // the slider.
            User user = Models.user;
            image.sprite = Models.con.GetRankSprite(user.rank);
            slider.value = (float)user.rankProgress;
        }
    }
}
