/*
 * Shows a running group war: both groups' names, logos and points, plus a countdown to the war's
 * end. It is redrawn from each Group change and hidden when the group has no war. ShowDetails
 * fetches the war's info by its ID and opens the result page with it.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
namespace prefabs {
    public class GroupWarStandings : MonoBehaviour {
        public Text warCountdown;
        public Text myName;
        public Logo myLogo;
        public Text myPoints;
        public Text opponentName;
        public Logo opponentLogo;
        public Text opponentPoints;
        private TimerController.Timer _warTimer;

        private void OnEnable() {
            // Subscribing to Group changes waits until the UI controller raises its initialized
            // event.
            UiController.InitializedEvent += () => ChangeEventSource<Group>.Changed += OnGroupChanged;
        }

        private void OnDisable() {
            if (_warTimer != null) {
                TimerController.DeregisterTimer(_warTimer);
                _warTimer = null;
            }
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
        }

        void OnWarTick(double remaining) {
            warCountdown.text = Utilities.FormatTime(remaining);
        }

        private void OnGroupChanged(object sender, ChangedArgs<Group> args) {
            // Draws from the new snapshot carried by the event, not from Models.group.
            UpdateView(args.Now);
        }

        private void UpdateView(Group group) {
            if (group.groupWar == null) {
                gameObject.SetActive(false);
                return;
            }

            if (_warTimer != null) {
                TimerController.DeregisterTimer(_warTimer);
                _warTimer = null;
            }

            // The end is the start plus the configured maximum duration; a start at 18:00 with
            // 7200 s ends at 20:00.
            DateTime end = group.groupWar.dtStart +   TimeSpan.FromSeconds(Models.con.game.groupWarMaxDuration);
            _warTimer = TimerController.RegisterTimer(end, OnWarTick,1);

            myLogo.SetData(group, false);
            myName.text = group.name;
            // N0 prints the points without decimals and with the culture's group separators.
            myPoints.text = group.groupWar.points.ToString("N0");

            opponentLogo.SetData(group.groupWar.opponent, false);
            opponentName.text = group.groupWar.opponent.name;
            opponentPoints.text = group.groupWar.opponentPoints.ToString("N0");
        }

        public void ShowDetails() {
            new GetGroupWarInfo(Models.group.groupWar.warID).Run(result => {
                UiController.overlay.ShowFullscreen<GroupWarResult>("groupWarResult", page => page.SetData(result.warInfo, false));
            });
        }
    }
}
