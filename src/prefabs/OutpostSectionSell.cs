/*
 * Lets the player sell this ware from town storage. It shows the stock, the current price relative
 * to the ware's average price, the total value and an up or down tendency. While enabled it
 * redraws whenever town or global model data change. Selling is refused in advance when the money
 * storage cannot hold one more unit's price. After a sale, the parent page moves to the transport
 * section while the depot still holds wares. Otherwise it shows a partial-sale notice if wares
 * remain in town, or returns to the buildings section.
 */
using System;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostSectionSell : AOutpostSection
    {
        public OutpostPage parent;
        public Text sellMessage;
        public Text stored;
        public Image resourceIcon;
        public Text price;
        public Text ratio;
        public Text total;
        public Image tendency;
        public Sprite tendencyUp;
        public Sprite tendencyDown;
        public Button btnSell;
        public Sprite[] resources;

        /// <summary>
        /// Green marks a price at or above average; red marks one below.
        /// </summary>
        static readonly Color _positive = new Color32(  0, 170,  61, 255);
        static readonly Color _negative = new Color32(195,  95,  95, 255);

        string _depot;

        /// <summary>
        /// Initial values are replaced by the first Refresh.
        /// </summary>
        double _avg = 2d;
        double _ratio = 1.05;

        /// <summary>
        /// Sprites from the Inspector array are indexed by sprite name, so a sprite named after
        /// each ware type must be present.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, Sprite>
            _resources = new System.Collections.Generic.Dictionary<string, Sprite>();

        public override string GetName()
        {
            return "sell";
        }

        void Awake()
        {
            _depot = WARETYPE_TO_DEPOT[_type];
        }

        void OnEnable()
        {
            Models.AddListener(Models.Types.town | Models.Types.all, Refresh);
        }

        void OnDisable()
        {
            Models.RemoveListener(Refresh);
        }

        public override void OnActivate()
        {
            // The lookup table is filled once, on the first activation.
            if (_resources.Count == 0) {
                foreach (var resource in resources)
                    _resources[resource.name] = resource;
            }

            resourceIcon.sprite = _resources[_type];
        }

        void Refresh()
        {
            int stock = Models.town.wares[_type];

            _avg = Models.con.tradeWares[_type].average;
            // ratio is the current trade price over the average. For example, a price of 2.1 with
            // an average of 2 gives 1.05.
            _ratio = Models.all.tradePrices[_type] / _avg;

            sellMessage.text = Models.i18n.Get(
                "outpost.sell.message",
                "tradeWare", Models.i18n.Get(
                    "outpost.tradeWare." + _type,
                    "num", Models.town.wares[_type].ToString().Color("#01ADEF")));

            // hide everything on EQ
            ratio.gameObject.SetActive(_ratio != 1d);
            // A ratio of 1.05 shows a plus sign and 0.05 formatted as a two-decimal percentage. A
            // ratio of 0.9 shows the negative percentage with its own minus sign.
            ratio.text = (_ratio >= 1d ? "+" : string.Empty) + (_ratio - 1d).ToString("P2");
            ratio.color = _ratio >= 1d ? _positive : _negative;
            stored.text = stock.ToString("N0");
            // avg times ratio gives back the current trade price.
            price.text = (_avg * _ratio).ToString("N2");
            // With 100 units at 2.1, the total is 210. Math.Round uses banker's rounding on exact
            // halves.
            total.text = Math.Round(stock * (_avg * _ratio)).ToString("N0");

            // When the ratio is exactly 1 the tendency is hidden and its sprite stays as it was.
            tendency.gameObject.SetActive(_ratio != 1d);
            if (_ratio > 1d) {
                tendency.sprite = tendencyUp;
            }
            else if (_ratio < 1d) {
                tendency.sprite = tendencyDown;
            }

            // With an empty stock the sell button is disabled.
            btnSell.interactable = stock > 0;
        }

        public void OnSellButtonClick()
        {
            // storage full
            if (Models.town.wares.money >= Models.town.maxWares.money - Models.all.tradePrices[_type])
            {
                // The check compares against the price of a single unit. For example, with max
                // 1000, price 2.1 and money 998, 998 >= 997.9, so the sale is refused.
                Dialog.Show(
                    Models.i18n.Get("town.storage.full.title"),
                    Models.i18n.Get("town.storage.full.text",
                        "resourcename", Models.i18n.Get("money")));

                return;
            }

            // remember current value
            int old = Models.town.wares[_type];

            // sell
            new SellTradeWare(_type).SetButton(btnSell).Run(_ =>
            {
                // coins
                Sound.TRANSFER_WARES.Play();

                // transport is currently running -> all waren were transported
                Wares.BuildingWares wares;
                // A depot holding more than 0 wares sends the page to the transport section.
                if (Models.wares.buildings.TryGetValue(_depot, out wares) && wares.wares > 0)
                    parent.Refresh<OutpostSectionTransport>();

                // sold out - but there is wares left -> town storage is full
                else if (Models.town.wares[_type] > 0)
                    ShowStorageFullMessage(old - Models.town.wares[_type], old);

                // nothing is in progress and town is empty
                else
                    parent.Refresh<OutpostSectionBuildings>();
            });
        }

        /// <summary>
        /// wares is the amount sold and maxWares the stock before selling. For example, old 50 with
        /// 20 left reports 30 of 50.
        /// </summary>
        void ShowStorageFullMessage(int wares, int maxWares)
        {
            Dialog.Show(
                Models.i18n.Get("town.storage.full.title"),
                Models.i18n.Get("outpost.unload.partial",
                    "wares", wares,
                    "maxWares", maxWares,
                    "wareType", Models.i18n.Get(_type),
                    "depotType", Models.i18n.Get("building." + WARETYPE_TO_SHOP[_type] + ".name")));
        }
    }
}
