/*
 * Lets the player spend free training points on a unit's power, health and medevac skills before
 * saving them, and offers paid resets of saved training. Town change events feed the server's
 * free-point count and saved training into a baseline and a local cloned copy. Up and Down edit
 * only that copy and move points between it and the local free count. Enable must follow at least
 * one town change, since it indexes the copy that OnTownChange creates. Save sends the copy to the
 * server, revert drops local edits, and reset buys a server-side refund paid in money or, when
 * money is short, in coins.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnitTraining = drataVio.models.Town.UnitTraining;
using scene;
using scene.audio;
using scene.ui;
using drataVio.tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class SkillManager : MonoBehaviour
    {
        /// <summary>
        /// Overlay that is switched on while no unit is selected; Enable hides it and Disable shows
        /// it again.
        /// </summary>
        public GameObject disabler;
        public UnitDisplay unitDisplay;
        /// <summary>
        /// Unit tiles whose types must each have an entry in the local training copy, because
        /// RefreshNavigation indexes the copy by tile type.
        /// </summary>
        public TrainingUnit[] navigation;

        public Text freePoints;

        public CanvasGroup skills;

		public Button powerUp;
		public Text powerDisplay;
        public Button powerDown;

		public Button healthUp;
		public Text healthDisplay;
        public Button healthDown;

		public Button medEvacUp;
		public Text medEvacDisplay;
        public Button medEvacDown;

        public Button saveButton;

        public UpgradeResource resetUnitCosts;
        public UpgradeButton2 resetUnitButton;
        public UpgradeResource resetAllCosts;
        public UpgradeButton2 resetAllButton;
        public Text pointsHintCaption;

        /// <summary>
        /// Tile of the selected unit; it is refreshed with the local values whenever a skill
        /// changes.
        /// </summary>
        private TrainingUnit _navigationItem;
        /// <summary>
        /// Key of the selected unit in both the local copy and the town's saved training; null
        /// until Enable runs, which the refresh methods check for.
        /// </summary>
        private string _currentUnitType;

        /// <summary>
        /// Server free-point count last seen by OnTownChange; local free points are reckoned from
        /// it.
        /// </summary>
        private int _baseFreePoints;
        /// <summary>
        /// Free points left after unsaved local edits: starts at the baseline, falls by one for
        /// each raised step and rises on lowering, revert or wrap-around.
        /// </summary>
        private int _freePoints;
        /// <summary>
        /// Editable clones of the town's saved training keyed by unit type, compared against the
        /// saved entries to decide whether there is anything to save. Null until the first town
        /// change.
        /// </summary>
        private Dictionary<string, UnitTraining> _training;

        /// <summary>
        /// Coin price of a unit reset, or 0 when money covers it; OnClickResetUnit uses 0 to choose
        /// the plain money path. _resetAllCoins works the same way for the full reset.
        /// </summary>
        private int _resetUnitCoins;
        private int _resetAllCoins;

        private void Start()
        {
            // The hint fills its "building" placeholder with the coloured name of the training
            // building, once on start.
            pointsHintCaption.text = Models.i18n.Get("training.points.hint",
               new object[] {"building", Models.i18n.Get("building.training.name").Color("#01ADEF")});
        }

        private void OnEnable()
        {
            // The handler is attached only while the panel is enabled; OnDisable removes the same
            // handler so the static event stops calling into a disabled panel.
            ChangeEventSource<Town>.Changed += OnTownChange;
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChange;
        }

        /// <summary>
        /// Keeps the baseline and local free points in step with the server. Having no copy yet, or
        /// seeing fewer points than the baseline, resets everything. A rise is added to local free
        /// points so unsaved edits survive. Example: baseline 5, local free 2 after 3 unsaved
        /// points, and 7 from the server give local free 4 and baseline 7. An equal count changes
        /// neither value.
        /// </summary>
        private void OnTownChange(object sender, ChangedArgs<Town> args)
        {
            int timePointsFree = Models.town.trainingPointsFree;

            if (_training == null || timePointsFree < _baseFreePoints)
            {
                // If at any point we're missing time points, we can't know what was changed (who knows what the server did), 
                // so we assume full reset.  It should only happen once anyway when we first get information from server.
                _freePoints = timePointsFree;
                _baseFreePoints = timePointsFree;
                CloneTownTraining();
            }
            else if (timePointsFree > _baseFreePoints)
            {
                // Had some time points but more was added; update reset values.
                _freePoints += timePointsFree - _baseFreePoints;
                _baseFreePoints = timePointsFree;
            }

            // Reset prices depend on current money and the hourly rate, so they are recomputed on
            // every town change.
            RefreshFreePoints();
            RefreshResetTexts();
            RefreshDirtyDependentButtons();
            RefreshNavigation();
        }

        /// <summary>
        /// Prices both resets in money from the hourly rate, at four hours for one unit and ten for
        /// all, and switches to coins when money is short. Example: 12.5 per hour gives 50 for a
        /// unit and 125 for all; with 100 money the unit reset stays on money and the full reset
        /// shows a coin price.
        /// </summary>
        private void RefreshResetTexts()
        {
            var hourMoccasRate = BuyAndStart.GetMoneyPerHour();

            // resetUnit
            var currentMoccaRate = (int) Math.Floor(hourMoccasRate * 4);
            resetUnitCosts.SetValues(currentMoccaRate, Models.town.wares.money);
            if (Models.town.wares.money < currentMoccaRate) {  // NOT enough money! Turn to gold!
                _resetUnitCoins = BuyAndStart.GetCoinsForMoney(currentMoccaRate);
                resetUnitButton.SetLabel(Models.i18n.Get("resetTraining.unit") + ": " + _resetUnitCoins);
                resetUnitButton.SetStyle(UpgradeButton2.Style.COINS);
            } else {
                // Zero selects the money path in OnClickResetUnit.
                _resetUnitCoins = 0;
                resetUnitButton.SetLabel(Models.i18n.Get("resetTraining.unit"));
                resetUnitButton.SetStyle(UpgradeButton2.Style.DEFAULT);
            }

            // resetAll
            var allMoccaRate = (int) Math.Floor(hourMoccasRate * 10);
            resetAllCosts.SetValues(allMoccaRate, Models.town.wares.money);
            if (Models.town.wares.money < allMoccaRate) {    // NOT enough money! Turn to gold!
				_resetAllCoins = BuyAndStart.GetCoinsForMoney(allMoccaRate);
                resetAllButton.SetLabel(Models.i18n.Get("resetTraining.all") + ": " + _resetAllCoins);
                resetAllButton.SetStyle(UpgradeButton2.Style.COINS);
            } else {
				_resetAllCoins = 0;
                resetAllButton.SetLabel(Models.i18n.Get("resetTraining.all"));
                resetAllButton.SetStyle(UpgradeButton2.Style.DEFAULT);
            }
        }

        /// <summary>
        /// Replaces the local copy with fresh clones of every saved entry, dropping all unsaved
        /// edits; editing the clones leaves Models.town untouched.
        /// </summary>
        private void CloneTownTraining()
        {
            _training = new Dictionary<string, UnitTraining>();

            foreach (var item in Models.town.training)
            {
                _training[item.Key] = item.Value.Clone();
            }
        }

        /// <summary>
        /// Selects a unit tile for editing. Indexing _training throws if no town change has built
        /// the copy yet or if the type has no entry.
        /// </summary>
        public void Enable(TrainingUnit navItem)
        {
            _navigationItem = navItem;
            _currentUnitType = navItem.type;
            disabler.SetActive(false);
            
            unitDisplay.Enable(_currentUnitType, _training[_currentUnitType]);
            skills.alpha = 1f;

            MakeButtonsInteractable(true);
            RefreshUpDown();
            RefreshDirtyDependentButtons();
        }

        /// <summary>
        /// Greys out the skills, shows placeholders and blocks the step buttons. _currentUnitType
        /// is left as it was.
        /// </summary>
        public void Disable()
        {
            disabler.SetActive(true);
            skills.alpha = 0.4f;
            unitDisplay.Disable();
            powerDisplay.text = "--";
            healthDisplay.text = "--";
            medEvacDisplay.text = "--";

            MakeButtonsInteractable(false);
            RefreshDirtyDependentButtons();
        }

        private void MakeButtonsInteractable(bool interactable)
        {
            powerUp.interactable = interactable;
            powerDown.interactable = interactable;
            healthUp.interactable = interactable;
            healthDown.interactable = interactable;
            medEvacUp.interactable = interactable;
            medEvacDown.interactable = interactable;
        }

        private void RefreshFreePoints()
        {
            freePoints.text = Models.i18n.Get("training.points.free", new object[] {
                "points", _freePoints.ToString().Color("#00AA3D")
            });
        }

        /// <summary>
        /// Shows each skill of the selected unit's local copy as a percentage bonus, or "--" when
        /// the value is zero or below. Does nothing before a unit is chosen.
        /// </summary>
        private void RefreshUpDown()
        {
            if (string.IsNullOrEmpty(_currentUnitType))
            {
                return;
            }

            UnitTraining unitTraining = _training[_currentUnitType];
            powerDisplay.text = unitTraining.power > 0 ? "+" + unitTraining.power + "%" : "--";
            healthDisplay.text = unitTraining.health > 0 ? "+" + unitTraining.health + "%" : "--";
            medEvacDisplay.text = unitTraining.medEvac > 0 ? "+" + unitTraining.medEvac + "%" : "--";
        }

        /// <summary>
        /// Runs after any local edit and redraws the skill texts, the unit tile and display, the
        /// free points, and the save and reset buttons.
        /// </summary>
        private void RefreshDisplay()
        {
            RefreshUpDown();
            RefreshUnitDisplays();
            RefreshFreePoints();
            RefreshDirtyDependentButtons();
        }

        private void RefreshUnitDisplays()
        {
            if (string.IsNullOrEmpty(_currentUnitType))
            {
                return;
            }

            var unitToTraining = _training[_currentUnitType];
            _navigationItem.Refresh(unitToTraining);
            unitDisplay.unit.Refresh(unitToTraining);
        }

        private void RefreshDirtyDependentButtons()
        {
            // Save is enabled only when the local copy differs from the saved training. Both reset
            // buttons below look at the saved training in Models.town rather than the local copy,
            // so they appear only when saved points exist.
            saveButton.interactable = IsTrainingModified();

            // Show Reset All if any training point spent
            var hasSpentPoints = Models.town.HasTrainingPointsSpent();
            resetAllButton.SetActive(hasSpentPoints);
            resetAllCosts.SetActive(hasSpentPoints);

            // Show Reset for the current unit
            var hasSpentClicked = !string.IsNullOrEmpty(_currentUnitType) && Models.town.training[_currentUnitType].total > 0;
            resetUnitButton.SetActive(hasSpentClicked);
            resetUnitCosts.SetActive(hasSpentClicked);
        }

        /// <summary>
        /// Compares each saved entry with its clone using UnitTraining.Equals and returns true at
        /// the first difference. Returns false before the copy exists. Every saved key must also be
        /// present in the copy.
        /// </summary>
        private bool IsTrainingModified()
        {
            if (_training == null)
            {
                return false;
            }

            foreach (var item in Models.town.training)
            {
                if (!item.Value.Equals(_training[item.Key]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Charges the change against local free points as old minus new, so a raise by one costs
        /// one point and a drop refunds. If nothing changed there is no sound and no refresh.
        /// </summary>
        private void MaybeRefresh(int oldValue, int newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }
            Sound.BUTTON.Play();

            _freePoints += (oldValue - newValue);
            RefreshDisplay();
        }

        /// <summary>
        /// Raises a skill by one, never below its saved value (minValue) or above maxValue. With no
        /// free points, or at the maximum, it wraps back to the saved value and refunds the added
        /// points. Example: saved 2, max 10 and value 10 wraps to 2 and frees 8; with 0 free and
        /// value 2 nothing changes.
        /// </summary>
        private void Up(ref int value, int minValue, int maxValue)
        {
            int oldValue = value;
            int changed = value;

            if (_freePoints == 0 || oldValue == maxValue)
            {
                changed = minValue;
            }
            else
            {
                changed++;
            }
            value = changed;

            MaybeRefresh(oldValue, changed);
        }

        /// <summary>
        /// Lowers a skill by one and refunds a point. At the saved value it wraps up by as many
        /// free points as fit under the maximum. Example: saved 2 and max 10: with 3 free the value
        /// becomes 5 and free drops to 0; with 20 free it becomes 10 and 12 remain.
        /// </summary>
        private void Down(ref int value, int minValue, int maxValue)
        {
            int oldValue = value;
            int changed = value;

            if (oldValue == minValue)
            {
                changed = Math.Min(minValue + _freePoints, maxValue);
            }
            else
            {
                changed--;
            }
            value = changed;

            MaybeRefresh(oldValue, changed);
        }

        public void OnPowerUp()
        {
            // Passing the field by ref edits the clone held in _training in place, which C# allows
            // only because UnitTraining is a class. The saved value of the same skill is the lower
            // bound.
            Up(ref _training[_currentUnitType].power, Models.town.training[_currentUnitType].power, 
               Models.con.game.maxSkillPower);
        }

        public void OnPowerDown()
        {
            Down(ref _training[_currentUnitType].power, Models.town.training[_currentUnitType].power,
                 Models.con.game.maxSkillPower);
        }

        public void OnHealthUp()
        {
            Up(ref _training[_currentUnitType].health, Models.town.training[_currentUnitType].health,
               Models.con.game.maxSkillHealth);
        }

        public void OnHealthDown()
        {
            Down(ref _training[_currentUnitType].health,  Models.town.training[_currentUnitType].health, 
                 Models.con.game.maxSkillHealth);
        }

        public void OnMedEvacUp()
        {
            Up(ref _training[_currentUnitType].medEvac,  Models.town.training[_currentUnitType].medEvac, 
               Models.con.game.maxSkillMedEvac);
        }

        public void OnMedEvacDown()
        {
            Down(ref _training[_currentUnitType].medEvac, Models.town.training[_currentUnitType].medEvac, 
                 Models.con.game.maxSkillMedEvac);
        }
        #region Reset methods
        /// <summary>
        /// Discards every unsaved edit: the amount by which local totals exceed saved totals is
        /// refunded, and then each entry is recloned. Example: local totals 5 and 3 against saved 2
        /// and 3 refund 3 points. Ends with the panel disabled.
        /// </summary>
        public void OnClickRevertAll()
        {
            int adjustment = 0;

            foreach (var item in Models.town.training)
            {
                adjustment += _training[item.Key].total - item.Value.total;
                _training[item.Key] = item.Value.Clone();
            }
            _freePoints += adjustment;

            RefreshFreePoints();
            RefreshDirtyDependentButtons();
            Disable();
            RefreshNavigation();
        }

        /// <summary>
        /// Updates every unit tile from the local copy, because RefreshDisplay updates only the
        /// selected tile.
        /// </summary>
        private void RefreshNavigation()
        {
            foreach (var item in navigation)
            {
                item.Refresh(_training[item.type]);
            }
        }

        /// <summary>
        /// Discards only the selected unit's unsaved edits and refunds its local total over its
        /// saved total.
        /// </summary>
        public void OnClickRevertUnit()
        {
            var savedTraining = Models.town.training[_currentUnitType];

            _freePoints += _training[_currentUnitType].total - savedTraining.total;
            _training[_currentUnitType] = savedTraining.Clone();

            RefreshDisplay();
        }

        private void OnResetAllReturn(DefaultResult result)
        {
            // After a paid reset the server has refunded points, which the town change event has
            // added to the baseline; the discarded local edits leave all of it free.
            CloneTownTraining();
            _freePoints = _baseFreePoints;
            RefreshDisplay();
            // RefreshDisplay covers only the selected unit, but every tile needs the recloned
            // values.
            RefreshNavigation();
        }

        /// <summary>
        /// Uses the coin purchase behind a confirmation when RefreshResetTexts found money short,
        /// and otherwise runs the money reset directly. Both paths report to OnResetAllReturn.
        /// </summary>
        public void OnClickResetAll()
        {
            if (_resetAllCoins > 0)
            {
				Dialog.ConfirmBuy<DefaultResult>(_resetAllCoins, 
                    new BuyAndStartTrainingReset("all", _resetAllCoins).SetOnSuccess(OnResetAllReturn));
            } else {
                new BuyTrainingReset("all").Run(OnResetAllReturn);
            }
        }

        private void OnResetUnitReturn(DefaultResult result)
        {
            // Only the reset unit is recloned; the other units keep their unsaved edits.
            _training[_currentUnitType] = Models.town.training[_currentUnitType].Clone();

            // The unit's discarded local edits are free again: the baseline less the other units'
            // unsaved points.
            _freePoints = _baseFreePoints;
            // Example: baseline 10 with another unit 2 points above its saved total leaves 8 free.
            foreach (var item in Models.town.training)
            {
                _freePoints -= _training[item.Key].total - item.Value.total;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Makes the same coin-or-money choice as OnClickResetAll, for the selected unit only.
        /// </summary>
        public void OnClickResetUnit()
        {
            if (_resetUnitCoins > 0)
            {
				Dialog.ConfirmBuy<DefaultResult>(_resetUnitCoins, 
                    new BuyAndStartTrainingReset(_currentUnitType, _resetUnitCoins).SetOnSuccess(OnResetUnitReturn));
            } else {
                new BuyTrainingReset(_currentUnitType).Run(OnResetUnitReturn);
            }
        }
        #endregion
        /// <summary>
        /// Sends the whole local copy. The callback only redraws and leaves free points and the
        /// baseline to OnTownChange.
        /// </summary>
        public void OnClickSave()
        {
            new SetTraining(_training).Run(delegate(DefaultResult a)
            {
                RefreshDisplay();
                RefreshNavigation();
            });
        }
    }
}
