/*
 * Drives one building card of the outpost: picture, level, upgrade costs, an extra status bar and
 * an upgrade button whose state follows the building. Init stores the building and its constants
 * and calls Refresh. Refresh picks one of four button states: a missing requirement, an upgrade
 * that can start (free or for coins), an upgrade in progress with a countdown timer, or the
 * maximum level. A click on the card checks that button state and then confirms a coin purchase,
 * starts the upgrade or does nothing.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using prefabs;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostBuilding : MonoBehaviour
    {
        public Button outpostButton;

        /// <summary>
        /// Bar fill colours: blue by default, and a reddish tone once a bar is full.
        /// </summary>
        private static readonly Color _defaultColor = new Color32(1, 173, 239, 255);
        private static readonly Color _warningColor = new Color32(195, 95, 95, 255);

        public Text titleText;
        public Image image;
        public Text levelText;
        public Transform upgradeImage;
        public Text upgradeText;
        public GameObject countdown;
        public Text countdownText;

        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeResource time;

        public UpgradeButton2 btnUpgrade;

        public Slider additional;
        public Text additionalInfo;
        public Text requirementText;
        
        private Town.Building _model;
        private Constants.Building _con;
        private Town.NextEntry _nextBuilding;
        /// <summary>
        /// Countdown timer of a running upgrade. Refresh and OnDisable deregister it, so the card
        /// holds at most one.
        /// </summary>
        private TimerController.Timer _timer;

        void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }
        
        public void Init(Town.Building model)
        {
            _model = model;
            _con = _model.GetCon();

            Refresh();
        }

        void Refresh()
        {
            // Init can run again on the same card, so an old countdown is dropped before a new one
            // may be registered.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            Town.NextEntry nextBuilding = _model.GetNext();
            int maxLevel = _con.maxLevel;

            image.sprite = _con.image;
            titleText.text = _model.GetName();
            // Gives for example "Level 3 | 10": the localized word for level, the current level,
            // then the maximum.
            levelText.text = Models.i18n.Get("level") + " " + _model.level + " | " + maxLevel;
            
            // Costs
            money.SetValues(_model.upgradeCosts.money, Models.town.wares.money);
            // The time cost display is optional and is filled only when it is assigned.
            if (time != null)
            {
                time.SetTime(_model.upgradeDuration);
            }

            SetAdditionalInfo();
            
            string requirementString = null;
            // Only the first unmet requirement found is named, as the building name, the word for
            // level with the required number, and the word for missing. Requirements that are
            // already met are skipped.
            foreach (var entry in _model.buildingRequirements)
            {
                if (Models.town.buildings[entry.Key].level < entry.Value)
                {
                    string buildingName = Models.i18n.Get(string.Format("building.{0}.name", entry.Key));
                    string requiredLevel = Models.i18n.Get("level") + " " + entry.Value;
                    requirementString = buildingName + " " + requiredLevel + " " + Models.i18n.Get("missing");
                    break;
                }
            }

            // Button state
            countdown.SetActive(false);
            // The countdown, progress image and progress text start hidden and the costs start
            // shown, so each branch below switches on only what it needs.
            upgradeImage.SetActive(false);
            upgradeText.SetActive(false);
            costsContainer.SetActive(true);

            // A missing requirement hides the button and the costs. The click handler returns
            // while the button is inactive, so the card cannot start an upgrade in this state.
            if (!string.IsNullOrEmpty(requirementString))
            {
                btnUpgrade.SetActive(false);
                costsContainer.SetActive(false);
                requirementText.SetActive(true);
                requirementText.text = requirementString;
            }
            else
            {
                btnUpgrade.SetActive(true);
                requirementText.SetActive(false);
                if (Models.town.MayUpgrade(_model))
                {
                    // The coins needed are the job coins plus the coin price of the upgrade cost.
                    // Zero means the upgrade starts for free and gets the plain start label.
                    int numCoinsNeeded = Models.town.GetJobCoins() + BuyAndStart.GetCoinsForCost(_model.upgradeCosts);
                    if (numCoinsNeeded == 0)
                    {
                        btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                        btnUpgrade.SetLabel(Models.i18n.Get("outpost.buildings.start"));
                    }
                    else
                    {
                        btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                        btnUpgrade.SetLabel(Models.i18n.Get("outpost.buildings.buyAndStart", "num",
                            numCoinsNeeded.ToString("N0")));
                    }
                }
                else
                {
                    // When the building cannot be upgraded but is queued, the button becomes a
                    // coin-paid completion and the countdown replaces the costs.
                    if (nextBuilding != null)
                    {
                        _nextBuilding = nextBuilding;

                        btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);

                        double remaining = (nextBuilding.dtEnd - App.ServerNow).TotalSeconds;
                        OnTick(remaining);

                        // OnTick already ran once above, so the texts are filled before the timer
                        // first calls it. OnTick reads _nextBuilding, which is set just before.
                        _timer = TimerController.RegisterTimer(nextBuilding.dtEnd, OnTick);

                        costsContainer.SetActive(false);
                        upgradeImage.SetActive(true);
                        upgradeText.SetActive(true);
                        countdown.SetActive(true);
                    }
                    else
                    {
                        // Being neither upgradable nor queued is accepted only at the maximum
                        // level. Below it, Refresh throws InvalidOperationException naming both
                        // levels.
                        if (_model.level < maxLevel)
                        {
                            throw new System.InvalidOperationException("level = " + _model.level + ", maxLevel = " + maxLevel);
                        }

                        btnUpgrade.SetActive(false);
                        costsContainer.SetActive(false);
                    }
                }
            }
        }

        private void OnTick(double remaining)
        {
            btnUpgrade.SetLabel(Models.i18n.Get("outpost.buildings.complete", "num",
                _nextBuilding.GetCompletionCoins().ToString("N0")));

            // This is the share of the whole upgrade that is done. A one-hour upgrade (3600 s)
            // with 900 s left gives 1 - 0.25 = 0.75, shown as 75 %.
            double total = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
            double fraction = 1 - remaining / total;

            string percentage = fraction.ToString("P0");
            if (percentage != upgradeText.text)
            {
                upgradeText.text = percentage;
            }

            string countDown = Utilities.FormatTime(remaining);
            if (countDown != countdownText.text)
            {
                countdownText.text = countDown;
            }
        }
        
        private void SetAdditionalInfo()
        {
            // The bar is hidden and reset to the default colour first, so a class without a case
            // below keeps no bar from an earlier state.
            additional.SetActive(false);
            additional.fillRect.GetComponent<Image>().color = _defaultColor;
            switch (_con.clazz)
            {
                case "storage":
                    SetStorageAdditional();
                    break;
                case "shelf":
                    SetShelfAdditional();
                    break;
                case "production":
                    SetProductionAdditional();
                    break;
                case "transport":
                    SetTransportAdditional();
                    break;
            }
        }

        private void SetAdditionalSlider(int current, int max, string text)
        {
            additional.SetActive(_model.level > 0);
            additional.maxValue = max;
            additional.value = current;
            additionalInfo.text = text;
            // A bar at or above its maximum turns reddish, so 5000 of 5000 in storage shows the
            // warning colour.
            additional.fillRect.GetComponent<Image>().color  = current < max ? _defaultColor : _warningColor;
        }

        private void SetProductionAdditional()
        {
            string text = Models.i18n.Get("outpost.resourceData.text", "prod", _model.primaryEffect.ToString("N0"));
            // Production and transport pass 0 of 1, so the bar stays empty in the default colour
            // and the text carries the value.
            SetAdditionalSlider(0, 1, text);
        }

        private void SetShelfAdditional()
        {
            Wares.BuildingWares buildingWares;
            if (!Models.wares.buildings.TryGetValue(_model.type, out buildingWares))
            {
                // Without a wares entry for this type, the bar stays hidden as SetAdditionalInfo
                // left it.
                return;
            }

            additional.SetActive(_model.level > 0);

            int current = buildingWares.wares;
            int max = buildingWares.maxWares;
            string text = current.ToString("N0") + " | " + max.ToString("N0");

            SetAdditionalSlider(current, max, text);
        }

        private void SetTransportAdditional()
        {
            SetAdditionalSlider(0, 1, _model.primaryEffect.ToString("N0"));
        }

        private void SetStorageAdditional()
        {
            additional.SetActive(_model.level > 0);

            // Storage buildings show the town-wide amount of their resource, not an amount for
            // this building alone.
            int current = Models.town.wares[_con.resource];
            int max = Models.town.maxWares[_con.resource];
            string text = current.ToString("N0") + " | " + max.ToString("N0");

            SetAdditionalSlider(current, max, text);
        }

        /// <summary>
        /// called by the button on top of the image
        /// </summary>
        public void OnOutpostBuildingClick()
        {
            // Ignoring clicks on an inactive or non-interactable button ties the card to the state
            // Refresh set, which already rules out missing requirements and the maximum level.
            if (!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf)
                return;

            Sound.BUTTON.Play();

            // The queue entry is read again from the model instead of taken from _nextBuilding, so
            // the click follows the model's current state.
            Town.NextEntry nextEntry = _model.GetNext();
            if (nextEntry != null)
            {
                // this building is currently upgrading -> buy completion
                Dialog.ConfirmBuy(nextEntry.GetCompletionCoins(), new FinishNext(nextEntry.nextID));
                return;
            }

            // This is the same sum as in Refresh. A positive amount asks the player to confirm a
            // buy-and-start; zero starts the upgrade directly and hands outpostButton to the
            // action.
            int buyAndStart = BuyAndStart.GetCoinsForCost(_model.upgradeCosts) + Models.town.GetJobCoins();
            if (buyAndStart > 0)
            {
                Dialog.ConfirmBuy(buyAndStart, new BuyAndStartBuilding(_model.type, buyAndStart));
            }
            else
            {
                new UpgradeBuilding(_model.type).SetButton(outpostButton).Run();
            }
        }
    }
}
