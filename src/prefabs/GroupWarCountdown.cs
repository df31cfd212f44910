/*
 * Counts down to the next group war assignment and then through a ten-second assigning phase.
 * UpdateCountdown runs on group or all model changes and replaces any timer. When the assigning
 * timer ends, a Refresh action reloads data and then either reports a failed assignment and
 * restarts the countdown or hides the object.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class GroupWarCountdown : MonoBehaviour {
        public Text countdown;
        public Logo logo;
        public GameObject opponent;
        private TimerController.Timer _timer;

        private void OnEnable() {
            Models.AddListener(Models.Types.group | Models.Types.all, UpdateCountdown);
        }

        private void OnDisable() {
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            Models.RemoveListener(UpdateCountdown);
        }

        void OnTick(double remaining) {
            countdown.text = Utilities.FormatTime(remaining);
        }

        void OnAssignTick(double remaining)
        {
            countdown.text = Models.i18n.Get("groupWar.queue.assigning", new object[] { "sec", (int)remaining });
        }

        void OnAssignDone()
        {
            new Refresh().Run(a =>
            {
                if (Models.group.groupWarRegistration != null)
                {
                    UiController.overlay.feedback.AddFeedbackMessage(Models.i18n.Get("groupWar.queue.assigning.failed"), Sound.NEW_MESSAGE.Play);
                    UpdateCountdown();
                }
                else gameObject.SetActive(false);
            });
        }

        private void UpdateCountdown()
        {
            // && binds tighter than ||, so this hides without a group, when there is neither a
            // next war date nor a registration, or while a war is in progress.
            if (!Models.user.hasGroup ||
                !Models.all.nextGroupWar.HasValue &&
                Models.group.groupWarRegistration == null || Models.group.groupWar != null) {
                gameObject.SetActive(false);
                return;
            }

            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            // This is the next full server hour: at 14:20:00 the remainder is 1200 s, so 2400 s
            // are added for 15:00:00, and exactly on the hour a full 3600 s is added. A later
            // nextGroupWar replaces it.
            DateTime assignDate = App.ServerNow.Add(TimeSpan.FromSeconds(3600-(App.ServerNow.TimeOfDay.TotalSeconds%3600)));
            if (Models.all.nextGroupWar.HasValue && Models.all.nextGroupWar.Value > assignDate)
                assignDate = Models.all.nextGroupWar.Value;

            // The finish callback replaces _timer with the ten-second assigning timer, so
            // OnDisable and the next update deregister that one.
            _timer = TimerController.RegisterTimer(assignDate, OnTick, 1,
                () => _timer = TimerController.RegisterTimer(App.ServerNow.Add(TimeSpan.FromSeconds(10)), OnAssignTick, 1, OnAssignDone));

            logo.SetActive(Models.group.groupWarRegistration != null);
            logo.SetData(Models.group,false);
            opponent.SetActive(Models.group.groupWarRegistration != null);
        }
    }
}
