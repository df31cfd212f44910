/*
 * Drives one entry of the build list. Init binds it to a town building and subscribes to town
 * changes, and also to ware changes for the production types. Refresh then rebuilds every label,
 * image and button from the building's rules and state. Refresh picks one layout in this order:
 * locked outpost pane, missing requirement, upgrade possible, upgrade running, or max level
 * reached. While an upgrade runs, a timer feeds OnSecondTick to update progress and countdown.
 * DeInit must be called to drop the subscriptions and the timer. OnUpgradeButtonClick starts, buys
 * or finishes the upgrade.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;
using scene;
using scene.audio;
using scene.ui;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Building = drataVio.models.Town.Building;
using NextEntry = drataVio.models.Town.NextEntry;
using Timer = drataVio.core.TimerController.Timer;
using Color = UnityEngine.Color;

namespace prefabs
{
    public class BuildItem : MonoBehaviour
    {
        public Text titleText;
        public Image image;
        public Image icon;
        public Slider additional;
        public Text additionalInfo;
        public Text levelText;
        public Transform upgradeImage;
        public Text upgradeText;
        public Text countdown;
        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeResource time;
        public UpgradeButton2 btnUpgrade;
        public Text requirementText;
        public Material grayscaler;
        public GameObject lockPane;

        /// <summary>
        /// Building shown by this item. After Init, each town change replaces it with the town's
        /// current entry of the same type.
        /// </summary>
        private Building _model;
        /// <summary>
        /// True only for the production types listed in Init. It decides whether the ware
        /// subscription exists, so DeInit reads it to unsubscribe the same way.
        /// </summary>
        private bool _hasBuildingWares;
        /// <summary>
        /// Running upgrade captured by Refresh. OnSecondTick reads its start, end and completion
        /// price, so it must be set before the first tick.
        /// </summary>
        private NextEntry _nextBuilding;
        /// <summary>
        /// Countdown timer of a running upgrade. It is deregistered at the start of every Refresh
        /// and in DeInit, so at most one timer per item is registered.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Prevents the items from reacting to value change events.
        /// </summary>
        private bool _initializing;

        /// <summary>
        /// Slider fill color in the normal state. _warningColor replaces it when SetAdditional is
        /// told the value is a warning.
        /// </summary>
        private static readonly Color _defaultColor = new Color32(0x01, 0xAD, 0xEF, 0xFF);
        private static readonly Color _warningColor = new Color32(195, 95, 95, 0xFF);

        /// <summary>
        /// The model is set before subscribing because both handlers throw without it.
        /// _initializing makes the handlers ignore events raised during setup. Refresh runs last so
        /// the first draw sees the full state.
        /// </summary>
        public void Init(Building model)
        {
            _model = model;
            _initializing = true;

            Town.Changed += OnTownChanged;

            // Production buildings also show a ware counter, so they need ware change events. This
            // list must match the production list in SetAdditionalInfo, or those counters would
            // not update on ware changes.
            switch (model.type)
            {
                case "heliport":
                case "ammo":
                case "airfield":
                case "factory":
                case "calibration":
                case "cookhouse":
                case "supply":
                    _hasBuildingWares = true;
                    break;
                default:
                    _hasBuildingWares = false;
                    break;
            }

            if (_hasBuildingWares)
            {
                Wares.Changed += OnWaresChanged;
            }

            _initializing = false;

            Refresh();
        }

        /// <summary>
        /// Undoes Init. The timer field is nulled, so a second call skips the deregistration.
        /// </summary>
        public void DeInit()
        {
            Town.Changed -= OnTownChanged;

            if (_hasBuildingWares)
            {
                Wares.Changed -= OnWaresChanged;
            }

            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> e)
        {
            if (_model == null)
            {
                throw new InvalidOperationException("_model not set");
            }

            if (_initializing)
            {
                return;
            }

            // Looks the building up again by type, so the item shows the town's newest data
            // instead of the object handed to Init.
            _model = Models.town.buildings[_model.type];

            Refresh();
        }

        private void OnWaresChanged(object sender, ChangedArgs<Wares> e)
        {
            if (_model == null)
            {
                throw new InvalidOperationException("_model not set");
            }

            if (!_hasBuildingWares)
            {
                throw new InvalidOperationException("_hasBuildingWares not set");
            }

            if (_initializing)
            {
                return;
            }

            // Ware changes only affect the counter, so the full Refresh is skipped.
            SetAdditionalInfo();
        }

        private void Refresh()
        {
            // Stops the countdown of a previous state first. Only the running-upgrade branch below
            // registers a new one.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            Constants.Building rules = _model.GetCon();
            NextEntry nextBuilding = _model.GetNext();
            int maxLevel = rules.maxLevel;

            image.sprite = rules.image;
            SetIcon();

            titleText.text = _model.GetName();
            // Produces the localized level word, the level and " | max". Only the " | max" part
            // goes through Color, so only the maximum is tinted #878787.
            levelText.text = Models.i18n.Get("level") + " " + _model.level + (" | " + maxLevel)
                .Color("#878787");

            money.SetValues(_model.upgradeCosts.money, Models.town.wares.money);
            time.SetTime(_model.upgradeDuration);

            SetAdditionalInfo();

            // build requirements

            string reason = null;

            // Stops at the first required building whose level is below the needed one. reason
            // then reads "<building name> <level word> <n> <missing word>". Only that first
            // shortfall is shown.
            foreach (KeyValuePair<string, int> entry in _model.buildingRequirements)
            {
                if (Models.town.buildings[entry.Key].level < entry.Value)
                {
                    string building = Models.i18n.Get("building." + entry.Key + ".name");
                    string level = Models.i18n.Get("level") + " " + entry.Value;
                    reason = building + " " + level + " " + Models.i18n.Get("missing");
                    break;
                }
            }

            // Resets to the default layout; each branch below turns on only what it needs.
            upgradeImage.SetActive(false);
            upgradeText.SetActive(false);
            countdown.SetActive(false);
            costsContainer.SetActive(true);
            lockPane.SetActive(false);

            // Outpost buildings are the values of WARETYPE_TO_SHOP. They stay behind the lock pane
            // until the map holds a transport under the outpost key mapped from this type.
            bool isOutpostBuilding = AOutpostSection.WARETYPE_TO_SHOP.ContainsValue(_model.type);

            if (isOutpostBuilding && !Models.map.transports.ContainsKey(AOutpostSection.SHOP_TO_OUTPOST[_model.type]))
            {
                additional.SetActive(false);
                costsContainer.SetActive(false);
                lockPane.SetActive(true);
            }
            else if (!string.IsNullOrEmpty(reason))
            {
                // missing build request

                btnUpgrade.SetActive(false);

                // Greys out both images while requirements are missing. The upgrade branch resets
                // the materials to null.
                image.material = grayscaler;
                icon.material = grayscaler;

                requirementText.SetActive(true);
                requirementText.text = reason;
            }
            else
            {
                // we may upgrade

                requirementText.SetActive(false);
                btnUpgrade.SetActive(true);

                image.material = null;
                icon.material = null;

                // coins adds job coins to the coin price of the upgrade cost. For example, 0 + 0
                // gives the plain upgrade label, while 5 + 20 gives the buy label showing 25.
                if (Models.town.MayUpgrade(_model))
                {
                    int coins = Models.town.GetJobCoins() + BuyAndStart.GetCoinsForCost(_model.upgradeCosts);

                    if (coins == 0)
                    {
                        btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
                        btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                    }
                    else
                    {
                        btnUpgrade.SetLabel(
                            Models.i18n.Get("building.buyAndStart", "num", coins.ToString("N0")));
                        btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                    }

                }
                else if (nextBuilding != null)
                {
                    // we are currently upgrading

                    _nextBuilding = nextBuilding;

                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);

                    // Seconds left until the server-side end time. The first tick is drawn at
                    // once, so the labels are filled before the timer first fires.
                    double remaining = (nextBuilding.dtEnd - App.ServerNow).TotalSeconds;

                    OnSecondTick(remaining);

                    // The handle is kept so the next Refresh or DeInit can deregister it.
                    _timer = TimerController.RegisterTimer(nextBuilding.dtEnd, OnSecondTick, 1);

                    costsContainer.SetActive(false);
                    upgradeImage.SetActive(true);
                    upgradeText.SetActive(true);
                    countdown.SetActive(true);
                }
                else
                {
                    // Reaching this branch without being able to upgrade or already upgrading is
                    // only expected at max level. A lower level throws with both values in the
                    // message.
                    if (_model.level < maxLevel)
                    {
                        throw new InvalidOperationException("level = " + _model.level +
                            ", maxLevel = " + maxLevel);
                    }

                    // At max level nothing is left to buy, so the button and costs stay hidden.
                    btnUpgrade.SetActive(false);
                    costsContainer.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Updates the labels.
        /// </summary>
        /// <param name="remaining">The remaining seconds.</param>
        private void OnSecondTick(double remaining)
        {
            // The completion price is read again on every tick rather than cached.
            btnUpgrade.SetLabel(Models.i18n.Get("building.complete", "num",
                _nextBuilding.GetCompletionCoins().ToString("N0")));

            // Progress is the elapsed share of the whole duration. With 600 s total and 150 s
            // left, 1 - 150/600 = 0.75, which P0 formats as a whole percent.
            double total = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
            double progress = 1 - remaining / total;
            string progressText = progress.ToString("P0");
            if (progressText != upgradeText.text)
            {
                upgradeText.text = progressText;
            }

            string strRemaining = Utilities.FormatTime(remaining);
            if (strRemaining != countdown.text)
            {
                countdown.text = strRemaining;
            }
        }

        /// <summary>
        /// Shows the transparent icon when the rules provide one. Without one, the icon keeps its
        /// current active state and sprite.
        /// </summary>
        private void SetIcon()
        {
            Sprite sprite = _model.GetCon().iconTransparent;
            if (sprite != null)
            {
                icon.SetActive(true);
                icon.sprite = sprite;
            }
        }

        /// <summary>
        /// Chooses the counter shown in the slider by building type; other types hide the slider.
        /// </summary>
        private void SetAdditionalInfo()
        {
            switch (_model.type)
            {
                case "barracks":
                    SetBattleUnitAdditional();
                    break;
                case "defense":
                    SetDefenseUnitAdditional();
                    break;
                case "training":
                    SetTrainingAdditional();
                    break;
                case "wall":
                    SetWallAdditional();
                    break;
                case "energy":
                    SetEnergyAdditional();
                    break;
                case "moneyDepot":
                case "uranium":
                case "gold":
                case "oil":
                case "cobalt":
                    SetStorageAdditional();
                    break;
                case "heliport":
                case "ammo":
                case "airfield":
                case "factory":
                case "calibration":
                case "cookhouse":
                case "supply":
                    SetProductionAdditional();
                    break;
                default:
                    additional.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Shared by all counter variants. The slider shows only for buildings above level 0.
        /// maxValue is set before value, so the value is clamped against the new maximum rather
        /// than the old one.
        /// </summary>
        private void SetAdditional(int current, int max, string text, bool isWarning)
        {
            additional.SetActive(_model.level > 0);
            additional.maxValue = max;
            additional.value = current;
            additionalInfo.text = text;
            additional.fillRect.GetComponent<Image>().color = isWarning ? _warningColor : _defaultColor;
        }

        /// <summary>
        /// Warns while more battle units can still be recruited.
        /// </summary>
        private void SetBattleUnitAdditional()
        {
            int count = UnitClass.BATTLE.GetUnitCount();
            int max = UnitClass.BATTLE.GetMaxUnitCount();
            string text = count.ToString("N0") + " | " + max.ToString("N0");
            SetAdditional(count, max, text, UnitClass.BATTLE.GetRecruitableUnitCount() > 0);
        }

        /// <summary>
        /// Shows the defense capacity as a full bar, since count and maximum are the same number.
        /// </summary>
        private void SetDefenseUnitAdditional()
        {
            int max = UnitClass.DEFENSE.GetMaxUnitCount();
            string text = max.ToString("N0");
            SetAdditional(max, max, text, false);
        }

        /// <summary>
        /// Warns while training points remain unspent, for example 3 | 5.
        /// </summary>
        private void SetTrainingAdditional()
        {
            int count = Models.town.trainingPointsSpent;
            int max = Models.town.trainingPointsTotal;
            string text = count + " | " + max;
            SetAdditional(count, max, text, count < max);
        }

        /// <summary>
        /// Plots the wall's primary effect against the wall's max level. The text shows the effect
        /// as a bonus, for example "+12%".
        /// </summary>
        private void SetWallAdditional()
        {
            int value = _model.primaryEffect;
            int maxValue = Models.con.buildings["wall"].maxLevel;
            string text = "+" + value + "%";
            SetAdditional(value, maxValue, text, false);
        }

        /// <summary>
        /// The energy level is a fraction. For example, 0.85 becomes 85 on a 0 to 100 bar with text
        /// from P0, and counts as a warning because it is below 0.9.
        /// </summary>
        private void SetEnergyAdditional()
        {
            float value = Models.town.GetEnergyLevel();
            string text = value.ToString("P0");
            SetAdditional(Mathf.RoundToInt(value * 100), 100, text, value < 0.9);
        }

        /// <summary>
        /// Counter for the resource this storage building holds. It warns once the stock has
        /// reached or passed capacity.
        /// </summary>
        private void SetStorageAdditional()
        {
            string resource = Models.con.buildings[_model.type].resource;
            int value = Models.town.wares[resource];
            int maxValue = Models.town.maxWares[resource];
            string text = value.ToString("N0") + " | " + maxValue.ToString("N0");
            SetAdditional(value, maxValue, text, value >= maxValue);
        }

        /// <summary>
        /// Uses the ware entry keyed by building type, and hides the bar when there is none. It
        /// warns once production is full.
        /// </summary>
        private void SetProductionAdditional()
        {
            Wares.BuildingWares buildingInfo;
            if (!Models.wares.buildings.TryGetValue(_model.type, out buildingInfo))
            {
                additional.SetActive(false);
            }
            else
            {
                int value = buildingInfo.wares;
                int maxValue = buildingInfo.maxWares;
                string text = value.ToString("N0") + " | " + maxValue.ToString("N0");
                SetAdditional(value, maxValue, text, value >= maxValue);
            }
        }

        /// <summary>
        /// Closes the build overlay, then opens the outpost window whose section is mapped from
        /// this building type.
        /// </summary>
        public void OnLockPaneClick()
        {
            string section = AOutpostSection.SHOP_TO_OUTPOST[_model.type];
            UiController.overlay.build.SlideOut();
            Window.Show("outpost." + section);
        }

        /// <summary>
        /// Ignores clicks while the button is hidden or not interactable. Without a running
        /// upgrade, a nonzero coin total (job coins plus cost coins, as in Refresh) asks for
        /// purchase confirmation. A zero total runs the upgrade bound to the button. With a running
        /// upgrade, the click offers to finish it for its completion coins.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf)
            {
                return;
            }

            Sound.BUTTON.Play();

            NextEntry nextBuilding = _model.GetNext();
            if (nextBuilding == null)
            {
                int coins = BuyAndStart.GetCoinsForCost(_model.upgradeCosts) + Models.town.GetJobCoins();

                if (coins > 0)
                {
                    Dialog.ConfirmBuy<DefaultResult>(coins, new BuyAndStartBuilding(_model.type, coins),
                        null, null);
                }
                else
                {
                    new UpgradeBuilding(_model.type).SetButton(btnUpgrade).Run();
                }
            }
            else
            {
                Dialog.ConfirmBuy<DefaultResult>(nextBuilding.GetCompletionCoins(), new FinishNext(nextBuilding.nextID),
                    null, null);
            }
        }
    }
}
