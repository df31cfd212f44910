/*
 * Turns server events into on-screen feedback and shows it one item at a time. RegisterEvents
 * hooks handlers that either build a small feedback prefab instance and queue its transform, or
 * load data into a window held by the UI overlay and queue that as a fullscreen entry. Show and
 * Next drain the two queues, fullscreen entries first. A small item is shown by moving it under
 * showContainer and activating it, and only one item sits there at a time. Show waits during a
 * battle, while one of four result windows is open, or while an item is on display. Next removes
 * the current item and moves on.
 */
using UnityEngine;
using drataVio.core.serverEvent;
using drataVio.tutorial;
using System.Collections.Generic;
using System.Linq;
using scene;

namespace prefabs
{
    public class FeedbackController : MonoBehaviour
    {
        /// <summary>
        /// Prefab references, one per feedback kind. Each event handler below instantiates the
        /// matching one.
        /// </summary>
        public UnderAttackFeedback underAttackFeedbackPrefab;
        public MessageFeedback messageFeedbackPrefab;
        public QuestFeedback questFeedbackPrefab;
        public QuestDailyFeedback questDailyFeedbackPrefab;
        public AchievementFeedback achievementFeedbackPrefab;
        public RankUpFeedback rankUpFeedbackPrefab;
        public TutorialFeedback tutorialFeedbackPrefab;
        public PatrolFeedback patrolFeedbackPrefab;
        public RazziaFeedback razziaFeedbackPrefab;
        public UnlockUnitFeedback unlockUnitFeedbackPrefab;
        public XmasStarFeedback xmasStarFeedbackPrefab;
        public XmasRewardFeedback xmasRewardFeedbackPrefab;
        public UserHofFeedback userHofFeedbackPrefab;
        public GroupHofFeedback groupHofFeedbackPrefab;
        public HappeningStartFeedback happeningStartFeedbackPrefab;
        public HappeningEndFeedback happeningEndFeedbackPrefab;
        public HappeningWinFeedback happeningWinFeedbackPrefab;
        public DurationItemExpiredFeedback durationItemExpiredFeedbackPrefab;
        public SoldDecorationWareFeedback soldDecorationWareFeedbackPrefab;
        public ChallengeRankUpFeedback challengeRankUpFeedbackPrefab;
        public UnlockChallengeFeedback unlockChallengeFeedbackPrefab;
        /// <summary>
        /// Parent of the single item on display. Show treats any child here as busy and returns.
        /// </summary>
        public GameObject showContainer;
        /// <summary>
        /// New instances are created through AddInstance on this object and wait here until Show or
        /// Next moves them to showContainer.
        /// </summary>
        public GameObject queueContainer;

        /// <summary>
        /// Small popups waiting to be shown, in arrival order.
        /// </summary>
        private readonly Queue<Transform> _feedbackQueue = new Queue<Transform>();
        /// <summary>
        /// Fullscreen windows waiting to be shown. Show and Next both serve this queue before
        /// _feedbackQueue.
        /// </summary>
        private readonly Queue<FullscreenWindow> _fullscreenQueue = new Queue<FullscreenWindow>();
        /// <summary>
        /// True only while Next runs, so that a Show call made in that time returns at once.
        /// </summary>
        private bool _nextInProgress;

        /// <summary>
        /// Must run before events arrive, or nothing is queued. Handlers are never unsubscribed
        /// here, so a second call adds every handler twice and each event is then queued twice.
        /// </summary>
        public void RegisterEvents()
        {
            QuestEvent.On                      += OnQuestEvent;
            QuestDailyEvent.On                 += OnQuestDailyEvent;
            AchievementEvent.On                += OnAchievementEvent;
            RankUpEvent.On                     += OnRankUpEvent;
            ClearMapEvent.On                   += OnClearMapEvent;
            GroupWarEndEvent.On                += OnGroupWarEndEvent;
            BattleReportEvent.On               += OnBattleReportEvent;
            BattleStartEvent.On                += OnBattleStartEvent;
            HasBeenAttackedEvent.On            += OnHasBeenAttackedEvent;
            GroupJoinedEvent.On                += OnGroupJoinedEvent;
            DeleteGroupEvent.On                += OnDeleteGroupEvent;
            DismissedFromGroupEvent.On         += OnDismissedFromGroupEvent;
            TransportPatrolEvent.On            += OnTransportPatrolEvent;
            TransportRazziaEvent.On            += OnTransportRazziaEvent;
            UnlockUnitEvent.On                 += OnUnlockUnitEvent;
            GroupRankChangedEvent.On           += OnGroupRankChangedEvent;
            XmasStarEvent.On                   += OnXmasStarEvent;
            XmasRewardEvent.On                 += OnXmasRewardEvent;
            UserHofEvent.On                    += OnUserHofEvent;
            GroupHofEvent.On                   += OnGroupHofEvent;
            HappeningStartEvent.On             += OnHappeningStartEvent;
            HappeningEndEvent.On               += OnHappeningEndEvent;
            HappeningWinEvent.On               += OnHappeningWinEvent;
            DurationItemExpiredEvent.On        += OnDurationItemExpiredEvent;
            SoldDecorationWareEvent.On         += OnSoldDecorationWareEvent;
            ChallengeRankUpEvent.On            += OnChallengeRankUpEvent;
            UnlockChallengeEvent.On            += OnUnlockChallengeEvent;
        }

        private void EnqueueFeedback(Transform feedback)
        {
            _feedbackQueue.Enqueue(feedback);
        }

        private void EnqueueFullscreen(FullscreenWindow fullscreen)
        {
            _fullscreenQueue.Enqueue(fullscreen);
        }

        /// <summary>
        /// Public entry that runs Show with all of its guards.
        /// </summary>
        public void Continue()
        {
            Show();
        }

        /// <returns><c>true</c>, if feedback was paused, <c>false</c> otherwise.</returns>
        bool IsFeedbackPaused()
        {
            // Returns the battle controller's active state. While it is true, Show leaves both
            // queues untouched until it is called again.
            return scene.Controllers.battle.IsActive();
        }

        public void Show()
        {
            if (_nextInProgress)
                return;

            if (IsFeedbackPaused())
                return;

            // While one of these result windows is open, nothing new is shown. Next is the path
            // that hides them.
            switch (scene.ui.UiController.overlay.fullscreenWindow.activeTag)
            {
            case "sectorLiberation":
            case "groupWarResult":
            case "battleVictory":
            case "battleDefeat":
                return;
            }

            // An item is already on display, so it must first be removed through Next.
            if (showContainer.transform.childCount > 0)
                return;

            // Nothing is left to show, so the controller's own object is hidden.
            if (_feedbackQueue.Count == 0 && _fullscreenQueue.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            // Fullscreen windows take priority. This path leaves the controller's own active state
            // unchanged.
            if (_fullscreenQueue.Count > 0)
            {
                NextFullscreen();
                return;
            }

            Transform feedback = _feedbackQueue.Dequeue();

            // Moving the item under showContainer makes the childCount check above block further
            // Show calls until Next clears it.
            feedback.SetParent(showContainer.transform);
            // Activating the instance runs its OnEnable, which plays each prefab's sound or, for
            // messages, the callback.
            feedback.gameObject.SetActive(true);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Advances to the next item. BattleReport windows call this when closed, because
        /// OnBattleReportEvent sets it as their close action.
        /// </summary>
        public void Next()
        {
            _nextInProgress = true;

            // A waiting fullscreen window replaces whatever is shown, and the popup queue is not
            // touched in this case.
            if (_fullscreenQueue.Count > 0)
            {
                NextFullscreen();
                _nextInProgress = false;
                return;
            }

            // Hides the result window that made Show wait, so later popups can appear.
            if (scene.ui.UiController.overlay != null)
            {
                switch (scene.ui.UiController.overlay.fullscreenWindow.activeTag)
                {
                    case "sectorLiberation":
                    case "groupWarResult":
                    case "battleVictory":
                    case "battleDefeat":
                        scene.ui.UiController.overlay.HideFullscreen();
                        break;
                }
            }

            // The item on display is removed before the next one is moved in.
            ClearShowContainer();

            // With no popups left, the controller hides itself. Fullscreen entries were already
            // handled above.
            if (_feedbackQueue.Count == 0)
            {
                gameObject.SetActive(false);
                _nextInProgress = false;
                return;
            }

            Transform feedback = _feedbackQueue.Dequeue();
            feedback.SetParent(showContainer.transform);
            feedback.gameObject.SetActive(true);

            gameObject.SetActive(true);
            _nextInProgress = false;
        }

        /// <summary>
        /// Removes only child 0, since Show and Next keep at most one item here. Unity's Destroy is
        /// deferred to the end of the frame, so childCount still counts the item until then.
        /// </summary>
        private void ClearShowContainer()
        {
            if (showContainer.transform.childCount > 0)
                Destroy(showContainer.transform.GetChild(0).gameObject);
        }

        /// <summary>
        /// Shows one fullscreen window. A queued SectorLiberation or GroupWarResult jumps the queue
        /// and discards every other waiting window. For example, with [BattleReport,
        /// GroupWarResult, BattleReport] queued, GroupWarResult is shown and both reports are
        /// dropped. Otherwise the oldest entry is shown.
        /// </summary>
        private void NextFullscreen()
        {
            ClearShowContainer();

            // War results must be shown immediately
            var fWnd = _fullscreenQueue.FirstOrDefault(e => (e is SectorLiberation || e is GroupWarResult));
            if (fWnd == null)
            {
                fWnd = _fullscreenQueue.Dequeue();
            }
            else
            {
                // The chosen window is dropped along with the rest, because it is shown right
                // away.
                _fullscreenQueue.Clear();
            }

            fWnd.Show();
        }

        /// <summary>
        /// Rebuilds the fullscreen queue in its original order and leaves out each BattleReport
        /// whose battleID matches. For example, [report 5, report 7, GroupWarResult] with battleID
        /// 5 becomes [report 7, GroupWarResult]. Other window types are always kept.
        /// </summary>
        public void DiscardBattleReport(int battleID)
        {
            var fWndArray = _fullscreenQueue.ToArray();
            _fullscreenQueue.Clear();

            foreach (var fWnd in fWndArray)
            {
                var battleReport = fWnd as BattleReport;
                if (battleReport != null && battleReport.battleID == battleID)
                    continue;
                _fullscreenQueue.Enqueue(fWnd);
            }
        }

        /// <summary>
        /// Signature for the action a MessageFeedback runs when it becomes enabled.
        /// </summary>
        public delegate void Callback();
        /// <summary>
        /// Queues a plain text popup. The callback, for example a sound's Play, runs when the popup
        /// is activated, not at this point.
        /// </summary>
        public void AddFeedbackMessage(string message, Callback callback = null)
        {
            var fb = queueContainer.AddInstance(messageFeedbackPrefab);
            fb.SetData(message, callback);
            EnqueueFeedback(fb.transform);
        }

        /// <summary>
        /// Queues a popup for the step and then, recursively, for each successor in its chain. A
        /// step is skipped, and its successors with it, when it is already completed, when it or a
        /// later step of its chain is already queued or shown, or when its Init returns false.
        /// Returns this so calls can be chained.
        /// </summary>
        public FeedbackController AddTutorialStep(ATutorialStep step)
        {
            if (step.IsCompleted() || IsQueued(step) || !step.Init())
                return this;

            var tutorialFeedback = queueContainer.AddInstance(tutorialFeedbackPrefab);
            tutorialFeedback.SetData(step);
            EnqueueFeedback(tutorialFeedback.transform);

            // Each successor goes through the same three checks, so the chain stops at the first
            // step that fails one.
            var successor = step.GetSuccessor();
            if (successor != null)
                AddTutorialStep(successor);
            return this;
        }

        /// <summary>
        /// A popup of the step or of a step after it in its chain is queued or shown: the chain is
        /// not queued again.
        /// </summary>
        bool IsQueued(ATutorialStep step)
        {
            // Passing true includes inactive components, so both waiting popups and the one on
            // display are found.
            var queued = queueContainer.GetComponentsInChildren<TutorialFeedback>(true)
                .Concat(showContainer.GetComponentsInChildren<TutorialFeedback>(true)).Select(f => f.step).ToList();
            // Walks from this step through each successor until GetSuccessor returns null.
            for (; step != null; step = step.GetSuccessor())
                if (queued.Contains(step))
                    return true;
            return false;
        }

        public void OnQuestEvent(QuestEvent e)
        {
            EnqueueFeedback(questFeedbackPrefab, e);
        }

        public void OnQuestDailyEvent(QuestDailyEvent e)
        {
            EnqueueFeedback(questDailyFeedbackPrefab, e);
        }

        public void OnAchievementEvent(AchievementEvent e)
        {
            EnqueueFeedback(achievementFeedbackPrefab, e);
        }

        public void OnRankUpEvent(RankUpEvent e)
        {
            EnqueueFeedback(rankUpFeedbackPrefab, e);
        }

        /// <summary>
        /// Loads the event into the sectorLiberation window held by the overlay and queues that
        /// window. NextFullscreen later lets it jump ahead of other windows.
        /// </summary>
        public void OnClearMapEvent(ClearMapEvent e)
        {
            var sectorLiberation = scene.ui.UiController.overlay.sectorLiberation;
            sectorLiberation.OnClearMapEvent(e);
            EnqueueFullscreen(sectorLiberation);
        }

        /// <summary>
        /// Fills the overlay's groupWarResult window. This window also jumps ahead of other windows
        /// in NextFullscreen.
        /// </summary>
        public void OnGroupWarEndEvent(GroupWarEndEvent e)
        {
            var groupWarResult = scene.ui.UiController.overlay.groupWarResult;
            groupWarResult.SetData(e.groupWar, true);
            EnqueueFullscreen(groupWarResult);
        }

        public void OnBattleReportEvent(BattleReportEvent e)
        {
            var battleReport = scene.ui.UiController.overlay.battleReport;
            battleReport.Init(e.battle, false);
            // Closing the report calls Next, which advances the queue.
            battleReport.SetCloseAction(Next);
            EnqueueFullscreen(battleReport);
        }

        public void OnBattleStartEvent(BattleStartEvent e)
        {
            // Shows the under-attack popup only while the battle's end time is still later than
            // the server's current time. Past battles are ignored.
            if (e.battleStart.dtEnd > drataVio.App.ServerNow)
                EnqueueFeedback(underAttackFeedbackPrefab, e);
        }


        public void OnHasBeenAttackedEvent(HasBeenAttackedEvent e)
        {
            // The rank name comes from the user's current rank, looked up by key "rank_" plus the
            // number, not from the event.
            var rankname = drataVio.models.Models.i18n.Get("rank_" + drataVio.models.Models.user.rank);
            AddFeedbackMessage(drataVio.models.Models.i18n.Get("hasBeenAttackedMessage", "rankname", rankname), scene.audio.Sound.FEEDBACK.Play);
        }

        public void OnUnlockUnitEvent(UnlockUnitEvent e)
        {
            EnqueueFeedback(unlockUnitFeedbackPrefab, e);
        }

        public void OnGroupJoinedEvent(GroupJoinedEvent e)
        {
            AddFeedbackMessage(drataVio.models.Models.i18n.Get("group.joined.message", "name", e.groupText), scene.audio.Sound.NEW_MESSAGE.Play);
        }

        public void OnDeleteGroupEvent(DeleteGroupEvent e)
        {
            AddFeedbackMessage(drataVio.models.Models.i18n.Get("group.deleted.message", "name", e.groupText), scene.audio.Sound.NEW_MESSAGE.Play);
        }

        public void OnDismissedFromGroupEvent(DismissedFromGroupEvent e)
        {
            AddFeedbackMessage(drataVio.models.Models.i18n.Get("group.dismissed.message", "name", e.groupText), scene.audio.Sound.NEW_MESSAGE.Play);
        }

        public void OnGroupRankChangedEvent(GroupRankChangedEvent e)
        {
            // The shown rank comes from the user's current group rank, not from the event. It is
            // colored green for a promotion and red for anything else.
            var rankString = drataVio.models.Models.i18n.Get("group.rank."+ drataVio.models.Models.user.groupRank).Color(e.changeType == "promote" ? "#00AA3D" : "#C35F5F");

            // Any changeType other than "promote" is treated as a demotion, which gets the demote
            // text and the defeat sound.
            if(e.changeType == "promote")
                AddFeedbackMessage(drataVio.models.Models.i18n.Get("group.rank.changed.promote" , "rank", rankString), scene.audio.Sound.VICTORY.Play);
            else
                AddFeedbackMessage(drataVio.models.Models.i18n.Get("group.rank.changed.demote"  , "rank", rankString), scene.audio.Sound.DEFEAT.Play);
        }

        public void OnTransportPatrolEvent(TransportPatrolEvent e)
        {
            EnqueueFeedback(patrolFeedbackPrefab, e);
        }

        public void OnTransportRazziaEvent(TransportRazziaEvent e)
        {
            EnqueueFeedback(razziaFeedbackPrefab, e);
        }

        public void OnXmasStarEvent(XmasStarEvent e)
        {
            EnqueueFeedback(xmasStarFeedbackPrefab, e);
        }

        public void OnXmasRewardEvent(XmasRewardEvent e)
        {
            EnqueueFeedback(xmasRewardFeedbackPrefab, e);
        }

        public void OnUserHofEvent(UserHofEvent e)
        {
            EnqueueFeedback(userHofFeedbackPrefab, e);
        }

        public void OnGroupHofEvent(GroupHofEvent e)
        {
            EnqueueFeedback(groupHofFeedbackPrefab, e);
        }

        public void OnHappeningStartEvent(HappeningStartEvent e)
        {
            EnqueueFeedback(happeningStartFeedbackPrefab, e);
        }

        public void OnHappeningEndEvent(HappeningEndEvent e)
        {
            EnqueueFeedback(happeningEndFeedbackPrefab, e);
        }

        public void OnHappeningWinEvent(HappeningWinEvent e)
        {
            EnqueueFeedback(happeningWinFeedbackPrefab, e);
        }

        public void OnDurationItemExpiredEvent(DurationItemExpiredEvent e)
        {
            EnqueueFeedback(durationItemExpiredFeedbackPrefab, e);
        }

        public void OnSoldDecorationWareEvent(SoldDecorationWareEvent e)
        {
            EnqueueFeedback(soldDecorationWareFeedbackPrefab, e);
        }

        public void OnChallengeRankUpEvent(ChallengeRankUpEvent e)
        {
            EnqueueFeedback(challengeRankUpFeedbackPrefab, e);
        }

        public void OnUnlockChallengeEvent(UnlockChallengeEvent e)
        {
            EnqueueFeedback(unlockChallengeFeedbackPrefab, e);
        }

        /// <summary>
        /// Used by most handlers. It creates an instance of the prefab, lets it fill itself from
        /// the event, and queues its transform.
        /// </summary>
        void EnqueueFeedback(AbstractFeedback prefab, IServerEvent e)
        {
            _feedbackQueue.Enqueue(queueContainer.AddInstance(prefab).InitFromEvent(e).transform);
        }
    }
}
