/*
 * Shows one battle that can still be revenged: the opponent, plus a countdown to the end of the
 * revenge window. SetData redraws the row and replaces its per-second timer, and the timer is
 * removed again when the row is disabled. Only user opponents are supported. Clicking the row
 * loads the revenge opponent and opens the revenge details window.
 */
namespace prefabs
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    using drataVio;
    using drataVio.core;
    using drataVio.core.actions;
    using drataVio.models.profiles;

    public class RevengeEntry : UIBehaviour, IProfileView
    {
        public Logo opponentLogo;
        public Image opponentRankIcon;
        public Text opponentName;
        public Text opponentRankName;
        public Text opponentGroupName;
        public Text timeText;

        private GetPossibleRevenges.RevengeEntry _revengeEntry;
        private TimerController.Timer _timer;


        public int battleID { get { return _revengeEntry.battleID; } }


        public void SetData(GetPossibleRevenges.RevengeEntry revengeEntry)
        {
            _revengeEntry = revengeEntry;
            RenderView();
        }


        protected override void OnDisable()
        {
            base.OnDisable();
            // Deregistering here stops the countdown from ticking into a row that is no longer
            // shown.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }


        private void RenderView()
        {
            _revengeEntry.opponent.Accept(this);

            // A reused row may still own the timer of its previous entry. That timer must be
            // removed before the new one is registered, or both would write to the same text.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            _timer = TimerController.RegisterTimer(_revengeEntry.dtRevengeEnd, OnSecondTick, TimerController.Timer.TickInterval.Second);

            // The text is set at once from the remaining server time, so it is filled before the
            // first tick.
            timeText.text = Utilities.FormatTime(_revengeEntry.dtRevengeEnd - App.ServerNow);
        }


        private void OnSecondTick(double remaining)
        {
            timeText.text = Utilities.FormatTime(remaining);
        }


        public void Visit(IUserProfile profile)
        {
            opponentRankIcon.gameObject.SetActive(true);
            opponentRankName.gameObject.SetActive(true);
            opponentGroupName.gameObject.SetActive(true);
            opponentLogo.SetData(profile, true);

            opponentName.text = profile.name;
            opponentRankIcon.sprite = profile.RankIcon();
            opponentRankName.text = profile.RankText();
            opponentGroupName.text = profile.GroupText();
        }
        public void Visit(INpcProfile profile)
        {
            // Revenge opponents must be user profiles, and any other kind throws.
            throw new NotSupportedException("only users can be target of a revenge!");
        }
        public void Visit(IGroupProfile profile)
        {
            throw new NotSupportedException("only users can be target of a revenge!");
        }
        public void Visit(IAdminProfile profile)
        {
            throw new NotSupportedException("only users can be target of a revenge!");
        }


        public void OnButtonClicked()
        {
            new GetRevengeOpponent(_revengeEntry.battleID).Run(delegate(GetRevengeOpponent.Result result)
            {
                // The fetched revenge data is handed to the details page through the window's init
                // callback.
                Window.Show<RevengeDetailsPage>("revengeDetails", delegate(RevengeDetailsPage p) {
                    p.UpdateData(result.revenge);
                });
            });
        }
    }
}
