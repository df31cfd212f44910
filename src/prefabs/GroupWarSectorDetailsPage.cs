/*
 * Shows one group-war sector: its owner, health state, heal or battle countdown and the defense
 * unit types it holds, and lets the player start a battle on it. SetData only stores the sector
 * index. The view is filled when a Group change event arrives while the page is enabled; that
 * reads the sector from Models.group and rebuilds everything. The owner is rendered through the
 * IProfileView Visit overloads, and a user owner also visits its group, which can hide the start
 * button and shrink the page. Up to three timers drive the countdowns, and they are deregistered
 * on every rebuild and on disable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using battle;
using drataVio.core.actions;
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using Sector = drataVio.models.Group.GroupWar.Sector;
using drataVio.models.profiles;
using scene.transitions;
using drataVio.town;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class GroupWarSectorDetailsPage : Page, IProfileView {
        public GameObject activeBattleIndicator;
        public Text activeBattleCountdown;
        public Text detailsText;
        public Button startBattle;
        public Logo ownerImage;
        public Text owner;
        public GameObject rankContainer;
        public Image rankIcon;
        public Text rankName;
        public GameObject groupContainer;
        public Logo groupImage;
        public Text groupName;

        public Text stateText;
        public Text stateHealText;
        public Text stateHealCountdownText;

        public Text unitCount;
        public GameObject unitContainer;
        public GameObject unitPrefab;

        /// <summary>
        /// Holds one UnitImage per defense unit type, keyed by the type string. It is built once in
        /// Awake and afterwards only lit or dimmed.
        /// </summary>
        private Dictionary<string, UnitImage> _units = new Dictionary<string, UnitImage>();

        /// <summary>
        /// These are handles of the countdowns currently running. Each is null when not registered,
        /// so it can be deregistered before a new one replaces it.
        /// </summary>
        private TimerController.Timer _battleTimer;
        private TimerController.UpTimer _conquerTimer;
        private TimerController.Timer _healTimer;

        /// <summary>
        /// Indexes Models.group.groupWar.sectors and is shown one-based in the title.
        /// </summary>
        private int _sectorIndex;
        private Sector _sector;

        /// <summary>
        /// Colors for the state percentage: green at exactly 100, orange from 50 up, red below 50.
        /// </summary>
        private Color STATE_GREEN = new Color(.0f, .66f, .23f);
        private Color STATE_ORANGE = new Color(.87f, .53f, .0f);
        private Color STATE_RED = new Color(.76f, .37f, .37f);

        private void Awake() {
            // Creates one icon per configured defense unit type before any data arrives. A
            // duplicate type string would make Dictionary.Add throw.
            foreach (var defenseUnit in Models.con.defenseUnits) {
                var unit = unitContainer.AddInstance<UnitImage>(unitPrefab);
                unit.sprite = defenseUnit.typeIcon;
                _units.Add(defenseUnit.type, unit);
            }
        }

        /// <summary>
        /// Nothing is shown yet; the view is first drawn when OnGroupChanged runs UpdateGroupData.
        /// </summary>
        public void SetData(int sectorIndex) {
            _sectorIndex = sectorIndex;
        }

        private void OnEnable() {
            // This is paired with the removal in OnDisable, so a hidden page stops reacting to
            // group changes.
            ChangeEventSource<Group>.Changed += OnGroupChanged;
        }

        private void OnDisable() {
            // Stops the countdowns so their callbacks no longer write to the texts of a disabled
            // page.
            if (_battleTimer != null) {
                TimerController.DeregisterTimer(_battleTimer);
                _battleTimer = null;
            }

            if (_conquerTimer != null) {
                TimerController.DeregisterTimer(_conquerTimer);
                _conquerTimer = null;
            }

            if (_healTimer != null) {
                TimerController.DeregisterTimer(_healTimer);
                _healTimer = null;
            }

            ChangeEventSource<Group>.Changed -= OnGroupChanged;
        }

        public void OnGroupChanged(object sender, ChangedArgs<Group> args) {
            // With no group war left, the sector cannot be looked up, so the window is hidden
            // instead of updated.
            if (Models.group.groupWar == null) {
                Window.Hide(true);
                return;
            }

            UpdateGroupData();
        }

        private void UpdateGroupData() {
            // Throws if the stored index is outside the current sectors list.
            _sector = Models.group.groupWar.sectors[_sectorIndex];
            UpdateView();
        }

        private void UpdateView() {
            // Timers from the previous render are removed first, because the branches below
            // register new ones and the owner visit registers a conquer timer.
            if (_battleTimer != null) {
                TimerController.DeregisterTimer(_battleTimer);
                _battleTimer = null;
            }

            if (_conquerTimer != null) {
                TimerController.DeregisterTimer(_conquerTimer);
                _conquerTimer = null;
            }

            if (_healTimer != null) {
                TimerController.DeregisterTimer(_healTimer);
                _healTimer = null;
            }

            // Resets to the full layout with the start button visible: height 650, anchored y of
            // minus half that. The IGroupProfile visit may shrink it to 530, so this reset must
            // run before the Accept call.
            startBattle.gameObject.SetActive(true);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().rect.width, 650f);
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetComponent<RectTransform>().anchoredPosition.x, -325f);
            // Dispatches to the Visit overload matching the owner's profile type. That overload
            // fills the owner, rank, group and details texts.
            _sector.owner.Accept(this);

            // For example, state 75 shows "75%" in orange, 100 shows green and 40 shows red.
            stateText.text = $"{_sector.state}%";
            stateText.color = _sector.state == 100
                ? STATE_GREEN
                : _sector.state >= 50
                    ? STATE_ORANGE
                    : STATE_RED;

            // A battle counts as running only while its end time is later than the server's
            // current time.
            if (!_sector.dtBattleEnd.HasValue || _sector.dtBattleEnd.Value <= App.ServerNow) {
                // no active battle or battle already finished
                activeBattleIndicator.SetActive(false);
                startBattle.GetComponent<CanvasGroup>().alpha = 1.0f;
                startBattle.interactable = true;

                // At 100 or more the sector is full, so there is nothing to heal and both heal
                // texts are cleared.
                if (_sector.state >= 100) {
                    // sector is not healing
                    stateHealText.text = string.Empty;
                    stateHealCountdownText.text = string.Empty;
                } else {
                    // Shows the gain of the next heal step; for example, state 60 with nextState
                    // 70 shows "+10%". This assumes dtNextState is set whenever state is below
                    // 100.
                    stateHealText.text = "+" + (_sector.nextState - _sector.state) + "%";
                    // The remaining seconds are floored, so 12.7 seconds left shows "12s". The
                    // heal timer then refreshes this once per second.
                    stateHealCountdownText.text = Math.Floor((_sector.dtNextState.Value - App.ServerNow).TotalSeconds) + "s";
                    _healTimer = TimerController.RegisterTimer(
                        _sector.dtNextState.Value,
                        remaining => { stateHealCountdownText.text = Math.Floor(remaining) + "s"; },
                        period: 1
                    );
                }
            } else if (_sector.dtBattleEnd > App.ServerNow) {
                // there is an active battle
                activeBattleIndicator.SetActive(true);

                // register battle timer
                _battleTimer = TimerController.RegisterTimer(
                    _sector.dtBattleEnd.Value,
                    remaining => {
                        // The label is only reassigned when the formatted text actually changed.
                        var formattedString = Utilities.FormatTime(remaining);
                        if (formattedString != activeBattleCountdown.text) {
                            activeBattleCountdown.text = formattedString;
                        }
                    },
                    period: 1
                );

                // Healing is not shown during a battle. The start button is dimmed to 0.35 alpha
                // and made non-interactive.
                stateHealText.text = "-";
                stateHealCountdownText.text = "-";
                startBattle.GetComponent<CanvasGroup>().alpha = .35f;
                startBattle.interactable = false;
            }

            // Sums the per-type unit counts; for example, {tank: 3, gun: 2} gives 5.
            int unitNum = _sector.units.Sum(u => u.Value);
            unitCount.text = unitNum.ToString();

            // A type icon is lit only when the sector has a positive count for it; missing or zero
            // types are dimmed. Sector types that are not in the configured list have no icon and
            // are ignored.
            foreach (var unit in Models.con.defenseUnits) {
                if (_sector.units.ContainsKey(unit.type) && _sector.units[unit.type] > 0) {
                    _units[unit.type].SetAvailability(true);
                } else {
                    _units[unit.type].SetAvailability(false);
                }
            }
        }

        public void OnStartBattle() {
            // Builds the battle target from the sector's current data. The callback passed to
            // InstantTo reopens this details page for the same sector index.
            BattleTargetModel target = new BattleTargetModel(_sector.sectorID, _sector.owner, _sector.units, _sector.positions, _sector.unitBonus, _sector.unitSkin);
            Transitions.InstantTo(
                new GroupWarTownController.BattleStartState(target),
                () => { Window.Show<GroupWarSectorDetailsPage>("groupWarSectorDetails", sdp => { sdp.SetData(_sectorIndex); }); }
            );
        }

        public override string GetTitle() {
            // The index is zero-based, so sector 0 is titled as sector 1.
            return Models.i18n.Get("groupWar.sector.title", "sector", _sectorIndex + 1);
        }

        /// <summary>
        /// Fills the owner's name, logo and rank, and writes the details line with the time held
        /// since dtConquer and the sector points. It then starts an up-timer that keeps rewriting
        /// that line, and finally visits the user's group so the group info and own-group layout
        /// apply.
        /// </summary>
        public void Visit(IUserProfile profile) {
            owner.text = profile.name;
            ownerImage.SetData(profile);
            rankContainer.SetActive(true);
            rankIcon.sprite = UserHelpers.RankIcon(profile);
            rankName.text = UserHelpers.RankText(profile);
            detailsText.text = Models.i18n.Get(
                "groupWar.sectorDetails.user",
                "name", profile.name.Bold().Color("#01AA98"),
                "duration", Utilities.FormatTime(App.ServerNow - _sector.dtConquer).Bold().Color("#00AA3D"),
                "points", _sector.points.ToString("N0").Bold().Color("#00AA3D")
            );

            // Registered without a period argument. Each tick rebuilds the whole localized line
            // from the elapsed time.
            _conquerTimer = TimerController.RegisterUpTimer(_sector.dtConquer, elapsed => {
                detailsText.text = Utilities.FormatTime(elapsed);
                detailsText.text = Models.i18n.Get(
                    "groupWar.sectorDetails.user",
                    "name", profile.name.Bold().Color("#01AA98"),
                    "duration", Utilities.FormatTime(elapsed).Bold().Color("#00AA3D"),
                    "points", _sector.points.ToString("N0").Bold().Color("#00AA3D")
                );
            });

            profile.group.Accept(this);
        }

        /// <summary>
        /// NPC owners have no rank or group, so both containers are hidden, and the details line
        /// has no points.
        /// </summary>
        public void Visit(INpcProfile profile) {
            owner.text = profile.name;
            ownerImage.SetData(profile);

            detailsText.text = Models.i18n.Get(
                "groupWar.sectorDetails.npc",
                "name", profile.name.Bold().Color("#C35F5F"),
                "duration", Utilities.FormatTime(App.ServerNow - _sector.dtConquer).Bold().Color("#00AA3D")
            );
            _conquerTimer = TimerController.RegisterUpTimer(_sector.dtConquer, elapsed => {
                detailsText.text = Models.i18n.Get(
                    "groupWar.sectorDetails.npc",
                    "name", profile.name.Bold().Color("#C35F5F"),
                    "duration", Utilities.FormatTime(elapsed).Bold().Color("#00AA3D")
                );
            });

            rankContainer.SetActive(false);
            groupContainer.SetActive(false);
        }

        /// <summary>
        /// If the owning group is the player's own, the start button is hidden. The page then
        /// shrinks to height 530 with y at minus 265, keeping the same half-height offset as the
        /// 650 and minus 325 default.
        /// </summary>
        public void Visit(IGroupProfile profile) {
            groupContainer.SetActive(true);
            groupImage.SetData(profile);
            groupName.text = GroupHelpers.GroupText(profile);

            if (GroupHelpers.IsMyGroup(profile)) {
                startBattle.gameObject.SetActive(false);
                transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().rect.width, 530f);
                transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetComponent<RectTransform>().anchoredPosition.x, -265f);
            }
        }

        /// <summary>
        /// Admin owners leave the owner fields as they were.
        /// </summary>
        public void Visit(IAdminProfile profile) {
        }
    }
}
