/*
 * Keeps the resource bar in step with the town and the user. Town changes update the energy
 * percentage, money and the four outpost resources against their caps, and User changes update
 * coins. Both can pop a ResourceFlyer with the difference between the old and new snapshot.
 * Outpost containers appear only once the map reports that outpost unlocked, and OnWareClicked
 * opens the matching outpost page on its sell section.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class ResourceBar : MonoBehaviour {
        /// <summary>
        /// Flyer text colours: green for gains, red for losses.
        /// </summary>
        private static readonly Color _resourceColorGain = new Color32(0x5D, 0xFF, 0x2D, 0xFF);
        private static readonly Color _resourceColorLoss = new Color32(0xFF, 0x00, 0x00, 0xFF);

        public GameObject oilContainer;
        public GameObject cobaltContainer;
        public GameObject goldContainer;
        public GameObject uraniumContainer;
        public Text money;
        public Text uranium;
        public Text gold;
        public Text oil;
        public Text cobalt;
        public Text energy;
        public Text coins;
        public ResourceFlyer moneyFlyer;
        public ResourceFlyer uraniumFlyer;
        public ResourceFlyer goldFlyer;
        public ResourceFlyer oilFlyer;
        public ResourceFlyer cobaltFlyer;
        public ResourceFlyer coinsFlyer;

        private void OnEnable() {
            ChangeEventSource<Town>.Changed += OnTownChanged;
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> args) {
            // P0 rounds to a whole percent. The text and colour are rewritten only when that
            // string changes: white from 90% up and red below.
            float energyLevel = args.Now.GetEnergyLevel();
            string energyStr = energyLevel.ToString("P0");
            if (energyStr != energy.text) {
                energy.text = energyStr;
                energy.color = (energyLevel >= 0.9f) ? Color.white : Color.red;
            }
            // The first event, which has no old town, and any change of wares or caps redraw all
            // amounts; a value at or above its cap turns red.
            if (args.Old == null || args.Old.wares != args.Now.wares || args.Old.maxWares != args.Now.maxWares) {
                money.text = Utilities.ShortNum(args.Now.wares.money);
                money.color = (args.Now.wares.money < args.Now.maxWares.money) ? Color.white : Color.red;

                oilContainer.SetActive(Models.map.IsOutpostUnlocked("oil"));
                cobaltContainer.SetActive(Models.map.IsOutpostUnlocked("cobalt"));
                goldContainer.SetActive(Models.map.IsOutpostUnlocked("gold"));
                uraniumContainer.SetActive(Models.map.IsOutpostUnlocked("uranium"));

                if(Models.map.IsOutpostUnlocked("oil")) {
                    oil.text = Utilities.ShortNum(args.Now.wares.oil);
                    oil.color = (args.Now.wares.oil < args.Now.maxWares.oil) ? Color.white : Color.red;
                }
                if (Models.map.IsOutpostUnlocked("cobalt"))
                {
                    cobalt.text = Utilities.ShortNum(args.Now.wares.cobalt);
                    cobalt.color = (args.Now.wares.cobalt < args.Now.maxWares.cobalt) ? Color.white : Color.red;
                }
                if (Models.map.IsOutpostUnlocked("gold"))
                {
                    gold.text = Utilities.ShortNum(args.Now.wares.gold);
                    gold.color = (args.Now.wares.gold < args.Now.maxWares.gold) ? Color.white : Color.red;
                }
                if (Models.map.IsOutpostUnlocked("uranium"))
                {
                    uranium.text = Utilities.ShortNum(args.Now.wares.uranium);
                    uranium.color = (args.Now.wares.uranium < args.Now.maxWares.uranium) ? Color.white : Color.red;
                }

                // Flyers need both snapshots, and the Ware difference Now minus Old is passed on.
                if (args.Old != null && args.Now != null) {
                    AnimateWares(args.Now.wares - args.Old.wares);
                }
            }
        }

        private void OnUserChanged(object sender, ChangedArgs<User> args) {
            // The first event always writes the coin text. Later events return early when the coin
            // count is unchanged, and only events with an old snapshot animate.
            if (args.Old != null && args.Now.coin == args.Old.coin) {
                return;
            }

            coins.text = args.Now.coin.ToString("N0");

            if (args.Old != null && args.Now != null) {
                AnimateCoins(args.Now.coin - args.Old.coin);
            }

        }

        /// <summary>
        /// Only money, oil, cobalt and gold differences at or below zero are passed on, and
        /// AnimateResourceFlyer drops zero, so these flyers show decreases; a money field of -200
        /// gives a red flyer for -200.
        /// </summary>
        private void AnimateWares(Ware ware)
        {
            if (ware.money <= 0)
                AnimateResourceFlyer(moneyFlyer, ware.money);
            if (ware.oil <= 0)
                AnimateResourceFlyer(oilFlyer, ware.oil);
            if (ware.cobalt <= 0)
                AnimateResourceFlyer(cobaltFlyer, ware.cobalt);
            if (ware.gold <= 0)
                AnimateResourceFlyer(goldFlyer, ware.gold);
        }

        /// <summary>
        /// Coin differences arrive here with either sign, so a gain of 50 coins shows in the gain
        /// colour.
        /// </summary>
        private void AnimateResourceFlyer(ResourceFlyer flyer, int value) {
            if (value == 0) {
                return;
            }

            // hide and reshow to restart animation
            flyer.SetActive(false);
            Text text = flyer.flyerText;
            text.text = Utilities.ShortNum(value, true);
            text.color = (value > 0) ? _resourceColorGain : _resourceColorLoss;
            flyer.SetActive(true);
        }

        private void AnimateCoins(int amount) {
            AnimateResourceFlyer(coinsFlyer, amount);
        }

        public void OnWareClicked(string type)
        {
            // The clicked type is appended to "outpost." to name the page to open.
            Window.Show<OutpostPage>("outpost." + type, page => page.ActivateSection<OutpostSectionSell>());
        }
    }
}
