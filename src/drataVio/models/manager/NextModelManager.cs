/*
 * Keeps the completed count of the town's unitBattle training entry moving on the client between
 * server updates. A single instance, created by Init, listens to Town.Changed. When no tracking is
 * running, it starts an up-timer for the current unitBattle entry from that entry's start time.
 * Each tick recomputes completed from the elapsed seconds and fires town and model change
 * notifications when the count moved. Tracking stops when the entry is gone or completed reaches
 * num.
 */
using System;
using drataVio.core;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace drataVio.models.manager {
/**
 * Tracks Town.next unit training and update next value so it updates completed on the client
 */
public sealed class NextModelManager
{
    private static NextModelManager _instance;

    private readonly UnitCompleter      _battleUnitCompleter = new UnitCompleter();

    private NextModelManager() {
        Town.Changed += OnTownChanged;
    }

    public static void Init() {
        // A second Init only logs a warning, so Town.Changed never gets two handlers.
        if (_instance != null) {
            Debug.LogWarning("NextModelManager::Init() already called");
            return;
        }
        _instance = new NextModelManager();
    }

    void OnTownChanged(object sender, ChangedArgs<Town> e) {
        // Changes the completer fires itself carry it as sender and are skipped. While it runs, no
        // other entry starts, so only one unitBattle entry is tracked at a time.
        if (sender == _battleUnitCompleter) return;
        if (_battleUnitCompleter.IsRunning()) {
            return;
        }

        var model = Models.town.GetNext("unitBattle");
        if (model == null) return;
        _battleUnitCompleter.Start(model);
    }

    public static void UpdateCompleted(Town.NextEntry model) {
        UpdateCompleted(model, (App.ServerNow - model.dtStart).TotalSeconds);
    }

    private static void UpdateCompleted(Town.NextEntry model, double passed) {
        var totalTime = (model.dtEnd - model.dtStart).TotalSeconds;
        // completed grows in proportion to elapsed time, and the int cast truncates. Example: num
        // 10 over 100 seconds with 35 seconds passed gives 3; at or past the full duration the
        // result is num.
        model.completed = passed >= totalTime ? model.num : (int) (model.num * passed / totalTime);
    }

    private sealed class UnitCompleter
    {
        private int _nextID;
        [NonSerialized] private TimerController.UpTimer _unitTimer;

        public void Start(Town.NextEntry model) {
            _nextID = model.nextID;
            _unitTimer = TimerController.RegisterUpTimer(model.dtStart, OnUnitComplete);
        }

        private void Stop() {
            // Verification if Stop() is called only on running timer
            if (_nextID == 0) {
                Debug.LogError("XXXX Stop() - already stopped");
            }
            _nextID = 0;
            TimerController.DeregisterTimer(_unitTimer);
        }

        public bool IsRunning() {
            return _nextID > 0;
        }

        private void OnUnitComplete(double passed) {
            Town.NextEntry model;
            // If the tracked entry has left town.next, tracking stops without changing anything.
            if (!Models.town.next.TryGetValue(_nextID, out model)) {
                Debug.LogWarning("XXXX OnUnitComplete(" + _nextID + ") - model doesn't exist");
                Stop();
                return;
            }

            int completed = model.completed;
            UpdateCompleted(model, passed);

            if (model.completed != completed) {
                var changedType = Town.MaybeFireChanged(Models.town, this);
                Models.MaybeFireChanged(changedType);
            }

            if (model.completed == model.num) {
                // completed reached the total and the change notification was fired above
                Stop();
            }
        }
    }
}
}
