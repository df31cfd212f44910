/*
 * Runs the pre-battle screen for one BattleTargetModel: it places the opponent's units on the
 * defender positions, lets the player fill the attacker positions, and launches the StartBattle
 * action. Clicks and touches in the 3D view are raycast onto a StartPositionController, which
 * calls back into OpenBattleStartUnitPage. The page that opens then submits through
 * OnUnitPageSubmit into SetUnitToPosition. SetData must run before anything else, because the Town
 * and Group change handlers only act once _initialized is set. For group-war sectors, the sector
 * state and a heal countdown are shown and rebuilt whenever the Group model changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using System;
using drataVio.core;
using drataVio.models.profiles;
using drataVio.core.actions;
using prefabs;
using scene;

namespace battle.start
{
    public class BattleStartController : MonoBehaviour
    {
        public ABattleController battleController;
        public Button startButton;
        public BoosterController booster;
        public BattlePartyOverlayController opponentNamePlate;
        public BattlePartyOverlayController ownNamePlate;
        public GameObject groupWarStateContainer;
        public Text groupWarStateText;
        public Text groupWarStateHealText;
        public Text groupWarStateHealCountdownText;
        /// <summary>
        /// The countdown timer for the group-war sector's next heal. It is deregistered before a
        /// new one is registered and again in OnDisable, so at most one of these timers is
        /// registered at a time.
        /// </summary>
        private TimerController.Timer _healTimer;
        public Transform attackerSpawnPoint;
        public Transform defenderSpawnPoint;
        public StartPositionController[] attackerPositions;
        public PositionController[] defenderPositions;
        public UnitUiController unitUiAttackerPrefab;
        public UnitUiController unitUiDefenderPrefab;
        /// <summary>
        /// The screen position where the current touch began. Update compares it with the lifted
        /// touch position to ignore drags of 100 pixels or more.
        /// </summary>
        private Vector2 _touchStartPos;
        /// <summary>
        /// Colours for the sector state percentage: exactly 100 is green, 50 and above is orange,
        /// and anything lower is red.
        /// </summary>
        private Color
            STATE_GREEN = new Color(0, 0.66f, 0.23f),
            STATE_ORANGE = new Color(0.87f, 0.53f, 0f),
            STATE_RED = new Color(0.76f, 0.37f, 0.37f);
        private BattleTargetModel _target;
        /// <summary>
        /// True from the end of SetData until Clear. The change handlers check it so they never
        /// read _target before it has been assigned.
        /// </summary>
        private bool _initialized;


        /// <summary>
        /// These subscriptions are mirrored in OnDisable, so disabling and re-enabling the object
        /// does not leave duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            ChangeEventSource<Town>.Changed += OnTownChanged;
            ChangeEventSource<Group>.Changed += OnGroupChanged;
            startButton.onClick.AddListener(OnStartButtonClicked);
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
            if (_healTimer != null)
            {
                TimerController.DeregisterTimer(_healTimer);
                _healTimer = null;
            }
            startButton.onClick.RemoveListener(OnStartButtonClicked);
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> e)
        {
            if (_initialized)
                UpdateUiComponents();
        }

        private void OnGroupChanged(object sender, ChangedArgs<Group> e)
        {
            // _initialized is checked first so that _target is set before its sectorID is read.
            // Sectors are indexed by offset from GROUPWAR_SECTOR_START_ID; a sectorID three above
            // that start reads sectors[3]. The target is rebuilt with the sector's owner, units
            // and positions, so the opponent is fully re-placed.
            if (_initialized && Models.group.groupWar != null && Constants.Sector.IsGroupWar(_target.sectorID))
            {
                var sector = Models.group.groupWar.sectors[_target.sectorID - Constants.Sector.GROUPWAR_SECTOR_START_ID];
                _target = new BattleTargetModel(sector.sectorID, sector.owner, sector.units, sector.positions, sector.unitBonus, sector.unitSkin);
                UpdateOponnent();
                UpdateUiComponents();
            }
        }

        /// <summary>
        /// The target must be stored before InitPositions reads it. The flag is set last, so change
        /// events arriving mid-setup do not refresh a half-built screen.
        /// </summary>
        public void SetData(BattleTargetModel target)
        {
            _target = target;
            InitPositions();
            UpdateUiComponents();
            _initialized = true;
        }

        /**
         * Removes all units from the field.
         */
        public void Clear()
        {
            // The flag is cleared before units are removed, so change events during teardown no
            // longer refresh the UI.
            _initialized = false;
            foreach (var position in attackerPositions)
                position.RemoveUnit();
            foreach (var position in defenderPositions)
                position.RemoveUnit();
        }

        /**
         * Sets all needed data for the opponent.
         */
        private void InitPositions()
        {
            // The own name plate is given a unit sum of 0 here. UpdateUiComponents later writes
            // its start, losses and current texts directly.
            ownNamePlate.SetData(Models.user, 0);

            // Attacker slot i takes its configuration from Models.con.battlePositions[i], so that
            // list needs at least as many entries as attackerPositions.
            for (var i = 0; i < attackerPositions.Length; i++)
            {
                var position = attackerPositions[i];
                position.SetData(this, BattlePartyType.OWN, Models.con.battlePositions[i]);
                position.RemoveUnit();
            }

            UpdateOponnent();
        }

        private void UpdateOponnent()
        {
            // The total of all opponent unit amounts. It feeds the opponent name plate and is
            // passed to each defender unit UI.
            var unitSum = _target.units.Values.Sum();

            opponentNamePlate.SetData(_target.profile, unitSum);

            // UpdateOponnent runs again on every group change, so the previous countdown is
            // dropped before a new one may be registered.
            if (_healTimer != null)
            {
                TimerController.DeregisterTimer(_healTimer);
                _healTimer = null;
            }

            if (Models.group.groupWar != null && Constants.Sector.IsGroupWar(_target.sectorID))
            {
                var sector = Models.group.groupWar.sectors[_target.sectorID - Constants.Sector.GROUPWAR_SECTOR_START_ID];
                groupWarStateContainer.SetActive(true);
                groupWarStateText.text = sector.state + "%";
                groupWarStateText.color = sector.state == 100 ? STATE_GREEN : sector.state >= 50 ? STATE_ORANGE : STATE_RED;
                if (sector.state >= 100)
                {
                    groupWarStateHealText.text = "-";
                    groupWarStateHealCountdownText.text = "-";
                }
                else
                {
                    // Shows the gain until the next heal; for example, state 60 with nextState 70
                    // gives "+10%". The countdown text is filled immediately from ServerNow so it
                    // is not blank before the timer callback first rewrites it with the floored
                    // remaining seconds.
                    groupWarStateHealText.text = "+" + (sector.nextState - sector.state) + "%";
                    groupWarStateHealCountdownText.text = Math.Floor((sector.dtNextState.Value - drataVio.App.ServerNow).TotalSeconds) + "s";
                    _healTimer = TimerController.RegisterTimer(sector.dtNextState.Value, remaining =>
                        {
                            groupWarStateHealCountdownText.text = Math.Floor(remaining) + "s";
                        }, 1);
                }
            }
            else
            {
                groupWarStateContainer.SetActive(false);
            }

            // The prefab type is chosen once from the opponent profile and used for every defender
            // unit.
            var unitPrefabType = battleController.GetUnitPrefabType(_target.profile);

            foreach (var unitEntry in _target.units)
            {
                var id = unitEntry.Key;
                var amount = unitEntry.Value;

                // The positions map takes a unit id to an index shared by defenderPositions and
                // Models.con.defensePositions.
                var positionIndex = _target.positions[id];

                var defenderPos = defenderPositions[positionIndex];

                // Each missing reference is logged and reported through ReportClientError, and
                // only that unit is skipped, so the remaining defenders are still placed.
                if (defenderPos == null)
                {
                    Debug.LogError("missing reference for positionController (BattleStartController::InitPosotions)");
                    new ReportClientError(new Dictionary<string, string> { { "error", "missing reference for positionController (BattleStartController::InitPosotions)" } }).Run();
                    continue;
                }

                // Unlike the attacker slots, defender slots are bound to the battle controller
                // itself rather than to this start controller.
                defenderPos.SetData(battleController, BattlePartyType.OPPONENT, Models.con.defensePositions[positionIndex]);
                defenderPos.RemoveUnit();

                var unitModel = new BattleUnitModel(
                        BattlePartyType.OPPONENT,
                        id,
                        amount);

                var unit = defenderPos.SetUnit(unitPrefabType, unitModel);

                if (unit == null)
                {
                    Debug.LogError("missing reference for unitController (BattleStartController::InitPosotions)");
                    new ReportClientError(new Dictionary<string, string> { { "error", "missing reference for unitController (BattleStartController::InitPosotions)" } }).Run();
                    continue;
                }

                unit.SetSkin(_target.unitSkin);
                unit.RotateUiToCamera(battleController.view.GetCamera());

                // Each defender is turned to face the attacker spawn point.
                var dir = attackerSpawnPoint.position - unit.transform.position;
                unit.SetRotation(Quaternion.LookRotation(dir));

                var unitUi = unit.SetDisplayUi(unitUiDefenderPrefab);

                if (unitUi == null)
                {
                    Debug.LogError("missing reference for unitUiController (BattleStartController::InitPosotions)");
                    new ReportClientError(new Dictionary<string, string> { { "error", "missing reference for unitUiController (BattleStartController::InitPosotions)" } }).Run();
                    continue;
                }

                // Defender UIs show full info but hide the amount.
                unitUi.ShowFullInfo();
                unitUi.HideAmount();

                unitUi.SetData(unitModel, unitSum);
                unitUi.SetUnitBonus(_target.unitBonus);
            }
        }

        /**
         * Opens the battle start unit page.
         * Before that checks if there are enough units left.
         *
         * @param position StartPositionController
         */
        public void OpenBattleStartUnitPage(StartPositionController position)
        {
            // With no battle units at all, the player gets an error dialog instead of the page.
            if (UnitClass.BATTLE.GetUnitCount() <= 0)
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNoBattleUnits"));
                return;
            }

            // The page only opens when this slot already holds a unit that can be changed or
            // cleared, or when some unlocked battle unit type is not yet placed on any slot.
            // IsTypeAssigned keeps each type to one slot.
            var typeReassignable = position.unitModel != null;

            foreach (var consBattleUnit in Models.con.battleUnits)
            {
                if (IsTypeAssigned(consBattleUnit.type) || !consBattleUnit.IsUnlocked()) continue;
                typeReassignable = true;
                break;
            }

            if (!typeReassignable) return;

            // The limit is the total battle units minus everything already placed, including this
            // slot's own units. For example, 50 available with 30 placed (20 of them here) gives
            // 20.
            var unitsOnStart = attackerPositions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
            var maxSettableUnits = UnitClass.BATTLE.GetUnitCount() - unitsOnStart;

            // When no units remain, an empty slot cannot be filled, but an occupied slot can still
            // be edited or cleared.
            if (maxSettableUnits <= 0 && position.unitModel == null) return;

            Window.Show<BattleStartUnitPage>(
                "battleStartUnit",
                page => page.SetData(
                    this,
                    position,
                    maxSettableUnits
                    )
            );
        }

        /**
         * @param positionController
         * @param unitType
         * @param unitNumber
         */
        public void OnUnitPageSubmit(PositionController positionController, string unitType, int unitNumber)
        {
            // New units always take the player's current skin, and the name plate and start button
            // are refreshed afterwards.
            SetUnitToPosition(positionController, unitType, unitNumber, Models.user.currentUnitSkin);
            UpdateUiComponents();
        }

        /**
         * Sets the given unit specs to the given battle position.
         *
         * @param positionController
         * @param unitType
         * @param unitNumber
         * @param unitSkin
         */
        private void SetUnitToPosition(PositionController positionController, string unitType, int unitNumber, string unitSkin)
        {
            // An amount of 0 clears the slot. The same type only updates the amount in place,
            // without respawning the model. A different type removes the old unit and falls
            // through to spawn the new one.
            if (positionController.unitModel != null)
            {
                if (unitNumber == 0)
                {
                    positionController.RemoveUnit();
                    return;
                }

                if (positionController.unitModel.type == unitType)
                {
                    positionController.unitModel.amount = unitNumber;
                    return;
                }

                positionController.RemoveUnit();
            }

            if (unitNumber == 0) return;

            var battleUnitModel = new BattleUnitModel(BattlePartyType.OWN, unitType, unitNumber);

            // The unit is spawned with runToPosition set, so it runs into its slot. When it
            // arrives it turns toward the defender spawn and clears its arrival handlers, so this
            // runs once.
            var unitController = positionController.SetUnit(ABattleController.UnitPrefabType.PLAYER, battleUnitModel, true);
            unitController.SetSkin(unitSkin);
            unitController.RotateUiToCamera(battleController.view.GetCamera());
            unitController.SetRotationToTargetPosition();
            unitController.RunToCurrentPosition();

            unitController.OnDestinationReached += u =>
            {
                var dir = defenderSpawnPoint.position - unitController.transform.position;
                unitController.SetRotation(Quaternion.LookRotation(dir));
                unitController.ClearOnDestinationReached();
            };

            var unitUi = unitController.SetDisplayUi(unitUiAttackerPrefab);

            if (unitUi == null)
            {
                Debug.LogError("unit ui is not type of BattleStartUnitUi");
                return;
            }

            unitUi.ShowFullInfo();
            // The attacker UI is scaled against the player's total battle unit count rather than
            // against the placed sum.
            unitUi.SetData(battleUnitModel, UnitClass.BATTLE.GetUnitCount());
            unitUi.SetUnitBonus(Models.user.currentUnitBonus);
        }

        /**
         * Handler for the start button click event.
         * Builds and runs the StarBattle action.
         */
        private void OnStartButtonClicked()
        {
            // prevent from starting battle w/o any units
            if (attackerPositions.All(e => e.unitModel == null)) return;

            // prevent from putting more units in the battle than available
            if (attackerPositions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount) > UnitClass.BATTLE.GetUnitCount())
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errUnitsExceedingMax"));
                return;
            }

            // The boosters that are active at click time are sent with the start request.
            var activeBoosters = booster.GetActiveBoosters();

            // When the target profile is not an IUserProfile, such as a sector without a user
            // owner, -1 is sent as the user id.
            var profileUserId = -1;
            var userProfile = _target.profile as IUserProfile;
            if (userProfile != null)
            {
                profileUserId = userProfile.userID;
            }

            // Both dictionaries are keyed by unit type: one maps type to amount, the other maps
            // type to configured slot position. ToDictionary throws if two slots hold the same
            // type. SetButton passes the start button to the action.
            var action = new StartBattle(
                _target.sectorID,
                attackerPositions
                    .Where(e => e.unitModel != null)
                    .ToDictionary(
                        e => e.unitModel.type,
                        e => e.unitModel.amount
                    ),
                attackerPositions
                    .Where(e => e.unitModel != null)
                    .ToDictionary(
                    e => e.unitModel.type,
                    e => e.con.position
                    ),
                activeBoosters,
                profileUserId,
                _target.originalBattleID
            ).SetButton(startButton);

            // On success the battle-play scene built from the result replaces this scene; on
            // failure the transition goes back.
            action.Run(
                result =>
                {
                    scene.transitions.Transitions.InstantReplace(scene.Controllers.battle.GetBattlePlay(result), null);
                },
                result => {scene.transitions.Transitions.BackInstant();}
            );
        }

        /**
         * Updates the UI to reflect the current seleced units.
         */
        private void UpdateUiComponents()
        {
            // The own plate shows start as the units available, losses as the units placed, and
            // current as the units left; 40 available with 15 placed shows 40, 15 and 25. The
            // start button is shown only when at least one unit is placed.
            var unitsOnStart = attackerPositions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);

            var unitsTotal = UnitClass.BATTLE.GetUnitCount();

            ownNamePlate.start.text = unitsTotal.ToString();
            ownNamePlate.losses.text = unitsOnStart.ToString();
            ownNamePlate.current.text = (unitsTotal - unitsOnStart).ToString();

            startButton.SetActive(unitsOnStart > 0);
        }

        /// <summary>
        /// The touch path records where a touch begins; on a later non-UI click, it handles the tap
        /// only if the touch moved less than 100 pixels. The mouse path is separate and fires on
        /// left-button release unless a UI object is selected or the pointer is over UI.
        /// </summary>
        private void Update()
        {
            // check for mobile devices
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _touchStartPos = Input.GetTouch(0).position;
            }
            else if (Utilities.IsNonUIClick())
            {
                if (Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100f)
                {
                    ProcessTouch(Input.GetTouch(0).position);
                }
            }

            // check for desktop platforms
            if (!Input.GetMouseButtonUp(0) ||
                EventSystem.current.currentSelectedGameObject ||
                Utilities.IsPointerOverUIObject()) return;
            ProcessTouch(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        }

        private static void ProcessTouch(Vector2 pos)
        {
            // The ray from the main camera reaches at most 200 units. Only objects tagged
            // battlePosition are handled, and their StartPositionController receives the click.
            var ray = Camera.main.ScreenPointToRay(pos);

            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, 200)) return;
            if (!hit.transform.CompareTag("battlePosition")) return;

            var positionController = hit.transform.GetComponent<StartPositionController>();

            positionController.OnClick();
        }

        /**
         * Checks if a given unit type is already set to a battle position.
         * @param unitType
         */
        public bool IsTypeAssigned(string unitType)
        {
            // A slot counts only if it holds a unit whose type matches exactly.
            return attackerPositions.Any(e => e.unitModel != null && e.unitModel.type == unitType);
        }
    }
}
