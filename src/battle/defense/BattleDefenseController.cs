/*
 * Lets the player arrange their own defence units over the battle positions and save that layout
 * to the town. On enable it binds each position and fills it from the town's saved units. It then
 * refreshes the name-plate counts and the saved-state indicator, and starts listening for town and
 * booster changes. Taps or mouse releases outside the UI are raycast onto positions, which call
 * back to open the unit page. Submitting that page places, resizes or removes a unit and refreshes
 * the counts. Saving compares the placed units with the town's stored layout and sends types,
 * amounts, positions and active boosters in one action.
 */
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using battle;
using drataVio.models.profiles;
using drataVio.tutorial;
using scene.ui;

namespace battle.defense
{
    public class BattleDefenseController : MonoBehaviour
    {

        /// <summary>
        /// Supplies the camera that unit UIs and bonus plates turn towards, and is handed to every
        /// position when it is bound.
        /// </summary>
        public ABattleController battleController;

        public Transform spawnPoint;
        /// <summary>
        /// Slot i is bound to Models.con.defensePositions[i], so this array's order must match that
        /// list.
        /// </summary>
        public DefensePositionController[] positions;
        /// <summary>
        /// Each newly placed unit turns to face this point once it reaches its slot.
        /// </summary>
        public Transform defaultShootAtPoint;
        public BattlePartyOverlayController ownNamePlate;
        public Button saveButton;
        /// <summary>
        /// Visible only while the placed units and boosters match what the town has stored.
        /// </summary>
        public GameObject saveStateImage;

        /// <summary>
        /// Its dirty flag feeds the saved-state check, and its active boosters are sent on save.
        /// </summary>
        public BoosterController booster;

        public UnitUiController unitUiDefenderPrefab;

        /// <summary>
        /// Screen position where the current touch began, used to tell a tap from a slide.
        /// </summary>
        private Vector2 _touchStartPos;

        /// <summary>
        /// The two change handlers return early while this is false.
        /// </summary>
        private bool _enabled;

        private void OnEnable()
        {
            UiController.overlay.AddTutorialStep(Tutorial.DefenseStep()).Show();
            InitPositions();
            UpdateUiComponents();
            UpdateSaveState();
            // The flag is cleared while the handlers are attached and set once both are in place,
            // so any event raised in between is ignored.
            _enabled = false;
            ChangeEventSource<Town>.Changed += OnTownChange;
            BoosterButtonController.Changed += OnBoosterChanged;
            _enabled = true;

            saveButton.onClick.AddListener(OnSaveButtonClicked);
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChange;
            BoosterButtonController.Changed -= OnBoosterChanged;
            saveButton.onClick.RemoveListener(OnSaveButtonClicked);
        }

        private void OnTownChange(object sender, ChangedArgs<Town> args)
        {
            if (!_enabled)
            {
                return;
            }
            UpdateUiComponents();
            UpdateSaveState();
        }

        private void OnBoosterChanged()
        {
            if (!_enabled)
            {
                return;
            }
            UpdateSaveState();
        }

        private void UpdateSaveState()
        {
            // The image is shown only when neither the unit layout nor the boosters differ from
            // the stored state.
            saveStateImage.SetActive(!UnitsDirty() && !booster.dirty);
        }

        /// <summary>
        /// Returns true as soon as one slot differs from the town's stored layout, either by a unit
        /// appearing or vanishing or by a change of type or count.
        /// </summary>
        private bool UnitsDirty()
        {
            var unitsMap = Models.town.GetUnits();
            // Inverts the town's type-to-position map into position-to-type. ToDictionary throws
            // ArgumentException if two types share one position.
            var posMap = Models.town.defensePositions.ToDictionary(e => e.Value, e => e.Key);

            for (int i = 0, cnt = positions.Length; i < cnt; i++)
            {
                DefensePositionController position = GetPosition(i);
                // A unit with amount 0 counts as an empty slot.
                var current = position.unitModel != null && position.unitModel.amount > 0;
                
                // Both lookups throw KeyNotFoundException if a slot's position, or the type mapped
                // to it, is missing from the town data.
                var type = posMap[position.con.position];
                var next = unitsMap[type] > 0;

                if (!current && !next)
                {
                    continue;
                }
                if (current && !next)
                {
                    return true;
                }
                if (!current && next)
                {
                    return true;
                }
                // Reached only when both sides hold units. For example, if a slot is stored as
                // type "a" with 5 units but now holds 3 of "a", this returns true.
                if (position.unitModel.type != type || position.unitModel.amount != unitsMap[type])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Binds a slot lazily on first access while its con is still null, so every loop here goes
        /// through this method rather than the array.
        /// </summary>
        private DefensePositionController GetPosition(int index)
        {
            var position = positions[index];
            if (position.con == null)
            {
                position.SetData(this, BattlePartyType.OWN, Models.con.defensePositions[index]);
            }
            return position;
        }

        /// <summary>
        /// Fills every slot with the town's stored type and count. A stored count of 0 leaves the
        /// slot empty.
        /// </summary>
        private void InitPositions()
        {

            ownNamePlate.SetData(Models.user, 0);

            var unitsMap = Models.town.GetUnits();
            var posMap = Models.town.defensePositions.ToDictionary(e => e.Value, e => e.Key);

            for (int i = 0, cnt = positions.Length; i < cnt; i++)
            {
                DefensePositionController position = GetPosition(i);

                var type = posMap[position.con.position];
                var unitNumber = unitsMap[type];

                SetUnitToPosition(position, type, unitNumber);
            }
        }

        public void Clear()
        {
            foreach (DefensePositionController position in positions)
            {
                position.RemoveUnit();
            }
        }

        private void UpdateUiComponents()
        {

            // The number of units currently placed across all positions, shown in the plate's losses field.
            // For example, with 10 defence units and 3 + 4 placed, the plate shows 10 / 7 / 3.
            int usedUnits = positions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
            // For example, with 10 defence units and 3 + 4 placed, the plate reads 10, 7 and 3 for
            // start, losses and current.
            int start = UnitClass.DEFENSE.GetUnitCount();


            ownNamePlate.start.text = start.ToString();
            ownNamePlate.losses.text = usedUnits.ToString();
            ownNamePlate.current.text = (start - usedUnits).ToString();

            // Saving is offered only while at least one unit is placed.
            saveButton.SetActive(usedUnits > 0);
        }

        /// <summary>
        /// Entry point for a clicked slot. It opens the unit page only when there is something the
        /// player can choose or change.
        /// </summary>
        public void OpenBattleDefenceUnitPage(DefensePositionController position)
        {
            if (UnitClass.DEFENSE.GetUnitCount() <= 0)
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNoDefenseUnits"));
                return;
            }

            // An occupied slot can always be edited. An empty slot needs at least one unlocked
            // defence type that no slot holds yet.
            bool isTypeSelectionEnabled = position.unitModel != null;

            foreach (Constants.Unit unit in Models.con.defenseUnits)
            {
                if (!IsTypeAssigned(unit.type) && unit.IsUnlocked())
                {
                    isTypeSelectionEnabled = true;
                    break;
                }
            }

            if (!isTypeSelectionEnabled)
            {
                return;
            }

            int usedUnits = positions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
            // This is the number of units still free, and it excludes the clicked slot's own
            // amount. For example, with 10 units split 4 and 6, this is 0.
            int maxUnits = UnitClass.DEFENSE.GetUnitCount() - usedUnits;

            // With nothing free, an empty slot does nothing, but an occupied slot still opens so
            // its unit can be changed or removed.
            if (maxUnits <= 0 && position.unitModel == null)
            {
                return;
            }

            Window.Show<BattleDefenseUnitPage>("battleDefenseUnit", page =>
            {
                page.SetData(this, position, maxUnits);
            });

        }

        /// <summary>
        /// Callback from the unit page. It applies the choice and then refreshes the counts and the
        /// saved-state indicator.
        /// </summary>
        public void OnUnitPageSubmit(PositionController positionController, string unitType, int unitNumber)
        {
            SetUnitToPosition(positionController, unitType, unitNumber);
            UpdateUiComponents();
            UpdateSaveState();
        }

        /// <summary>
        /// A count of 0 clears the slot. The same type only updates the amount on the existing
        /// model. A different type removes the old unit before building a new one.
        /// </summary>
        private void SetUnitToPosition(PositionController positionController, string unitType, int unitNumber)
        {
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
                else
                {
                    positionController.RemoveUnit();
                }
            }

            if (unitNumber == 0)
            {
                return;
            }

            var model = new BattleUnitModel(BattlePartyType.OWN, unitType, unitNumber);

            // The new unit runs into its slot. On arrival, the handler below turns it towards
            // defaultShootAtPoint.
            UnitController unitController = positionController.SetUnit(ABattleController.UnitPrefabType.PLAYER, model, true);
            unitController.SetSkin(Models.user.currentUnitSkin);
            unitController.RotateUiToCamera(battleController.view.GetCamera());
            unitController.SetRotationToTargetPosition();
            unitController.RunToCurrentPosition();

            unitController.OnDestinationReached += delegate (UnitController unit)
            {
                Vector3 targetDir = defaultShootAtPoint.position - unitController.transform.position;
                unitController.SetRotation(Quaternion.LookRotation(targetDir));
            };

            // Returns null when the prefab does not yield the expected defender UI. In that case
            // only an error is logged and the unit has no info display.
            var unitUiController = unitController.SetDisplayUi(unitUiDefenderPrefab);

            if (unitUiController == null)
            {
                Debug.LogError("unit ui is not type of BattleDefenseUnitUi");
            }
            else
            {
                unitUiController.ShowAmount();
                unitUiController.ShowFullInfo();
                unitUiController.SetData(model, UnitClass.DEFENSE.GetUnitCount());
                unitUiController.SetUnitBonus(Models.user.currentUnitBonus);
            }
        }

        private void OnSaveButtonClicked()
        {
            // Does nothing with no units placed, or when nothing differs from the stored layout
            // and boosters.
            if (!positions.Any(e => e.unitModel != null))
            {
                return;
            }

            if (!UnitsDirty() && !booster.dirty)
            {
                return;
            }

            var boosters = booster.GetActiveBoosters();

            // Both maps are keyed by unit type, so each type may fill at most one slot. A repeated
            // type would make ToDictionary throw ArgumentException.
            new SetTownDefense(
                positions.Where(e => e.unitModel != null).ToDictionary(e => e.unitModel.type, e => e.unitModel.amount),
                positions.Where(e => e.unitModel != null).ToDictionary(e => e.unitModel.type, e => e.con.position),
                boosters
            )
                .SetButton(saveButton)
                .Run();
        }

        void Update()
        {
            // Touch input is handled across frames. The start position is stored on Began, and a
            // later frame that IsNonUIClick accepts counts as a tap.
            bool touchBegan = false;
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Began)
                {
                    _touchStartPos = Input.GetTouch(0).position;
                    touchBegan = true;
                }
            }

            if (!touchBegan && Utilities.IsNonUIClick())
            {
                // For example, a touch from (100,100) to (150,160) moves about 78 pixels and still
                // counts as a tap.
                if (Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100) // To prevent triggering on slide
                {
                    ProcessTouch(Input.GetTouch(0).position);
                }
            }

            // Mouse releases count only when no UI element is selected and the pointer is not over
            // UI.
            if ((Input.GetMouseButtonUp(0)) && !UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject && !Utilities.IsPointerOverUIObject())
            {
                ProcessTouch(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }
        }

        private static void ProcessTouch(Vector2 pos)
        {
            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            // Looks up to 200 units along the ray from the main camera, and acts only on hits
            // tagged "battlePosition".
            if (Physics.Raycast(ray, out hit, 200))
            {
                if (hit.transform.CompareTag("battlePosition"))
                {
                    hit.transform.GetComponent<DefensePositionController>().OnClick();
                }
            }
        }

        //=========================================================
        // <pubflic>
        //=========================================================
        public bool IsTypeAssigned(string unitType)
        {
            // Used to keep an empty slot from opening the page when every unlocked type is already
            // placed elsewhere.
            return positions.Any(e => e.unitModel != null && e.unitModel.type == unitType);
        }


        //=========================================================
        // </pubflic>
        //=========================================================
    }
}
