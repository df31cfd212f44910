/*
 * Drives a ware's transport through loading, moving and unloading, with one button whose action,
 * colour and caption follow the transport state. Each Map.Changed event rebuilds the message,
 * progress bar, truck image and button from the current transport. While the transport is moving,
 * a once-per-second timer updates the remaining time, the progress bar and the instant-finish
 * cost. Only one timer is kept: it is replaced on each refresh and removed when the section is
 * disabled. An unload that leaves wares on the transport switches the page to the sell section and
 * reports the partial amount.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using App = drataVio.App;
using Utilities = drataVio.core.Utilities;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostSectionTransport : AOutpostSection
    {
        public OutpostPage parent;
        public Text transportMessage;
        public Image truck;
        public Image truckEmpty;
        public Slider progress;
        public Text progressText;
        public Button button;
        public Text buttonCaption;

        /// <summary>
        /// Gold marks the paid instant-finish button; green marks the start and unload buttons.
        /// </summary>
        static readonly Color _gold = new Color32(222, 136,  0, 255);
        static readonly Color _green = new Color32(  0, 170, 61, 255);

        /// <summary>
        /// Seconds left at the last tick, reused by OnButtonClick to price FinishTransport.
        /// </summary>
        double _remaining;

        TimerController.Timer _timer;

        /// <summary>
        /// Building keys derived from the ware type in Awake.
        /// </summary>
        string _depot;
        string _transport;
        string _shop;

        public override string GetName()
        {
            return "transport";
        }

        void Awake()
        {
            _depot = WARETYPE_TO_DEPOT[_type];
            _transport = WARETYPE_TO_TRANSPORT[_type];
            _shop = WARETYPE_TO_SHOP[_type];
        }

        void OnEnable()
        {
            Map.Changed += OnMapChanged;
        }

        void OnDisable()
        {
            Map.Changed -= OnMapChanged;
            // The countdown stops while hidden; OnEnable's subscription refreshes at once and starts it again.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        void OnMapChanged(object sender, ChangedArgs<Map> args)
        {
            Refresh();
        }

        void Refresh()
        {
            // The four steps share the same transport snapshot. The order matters because
            // AdjustButton overwrites the caption ProgressTick just set.
            var transport = Models.map.transports[_type];

            SetMessageText(transport);
            SetProgress(transport);
            AdjustStatus(transport);
            AdjustButton(transport);
        }

        void SetMessageText(Map.Transport transport)
        {
            Wares.BuildingWares wares;
            // A missing depot entry counts as 0 wares.
            int current = (Models.wares.buildings.TryGetValue(_depot, out wares))
                ? wares.wares
                : 0;

            // primaryEffect of the transport building caps how much one trip carries.
            int maximum = Models.town.buildings[_transport].primaryEffect;

            // For example, 120 wares in the depot with capacity 80 gives a load of 80.
            int load = Mathf.Min(current, maximum);
            string outpostName = Models.con.outposts[transport.outpostID].name;

            // Once the transport has an end time, the message shows the amount actually carried
            // instead of the depot figure.
            if (transport.dtEnd.HasValue) {
                load = transport.amount;
            }

            transportMessage.text = Models.i18n.Get(
                "outpost.transport.message." + transport.status,
                "tradeWare",
                Models.i18n.Get(
                    "outpost.tradeWare." + _type,
                    "num", load.ToString("N0").Color("#01ADEF")),
                "targetBuilding",
                Models.i18n.Get(
                    "outpost.targetBuilding." + _type,
                    "building", Models.town.buildings[_shop].GetName().Color("#00AA3D")),
                "state", outpostName.Color("#01ADEF"));
        }

        void SetProgress(Map.Transport transport)
        {
            int maxDuration = Models.con.outposts[transport.outpostID].duration;

            // The bar spans the outpost's full trip duration in seconds.
            progress.maxValue = maxDuration;
            progress.direction = Slider.Direction.RightToLeft;

            // IsActive transports fill left to right; otherwise the bar runs right to left.
            if (transport.IsActive())
                progress.direction = Slider.Direction.LeftToRight;
            // Without an end time the bar stays full.
            progress.value = progress.maxValue;

            // in progress
            if (transport.dtEnd.HasValue)
                progress.value -= (int)(transport.dtEnd.Value - App.ServerNow).TotalSeconds;

            SetProgressText(transport);
        }

        void SetProgressText(Map.Transport transport)
        {
            // The previous timer is always removed first, so states without a countdown leave no
            // timer running.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            if (transport.IsLoading())
            {
                progressText.text = Models.i18n.Get(
                    "outpost.transport.progress.maxDuration",
                    "duration",
                    Utilities.FormatTime(Models.con.outposts[transport.outpostID].duration));
            }
            else if (transport.IsUnloading())
            {
                // While unloading, the text shows the carried amount.
                progressText.text = Models.i18n.Get("outpost.tradeWare." + _type,
                    "num", transport.amount.ToString("N0"));
            }
            else // moving
            {
                // prepare remaining time
                double remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;

                // initial set
                ProgressTick(remaining);

                // register timer that updates every second
                _timer = TimerController.RegisterTimer(transport.dtEnd.Value, ProgressTick, TimerController.Timer.TickInterval.Second);
            }
        }

        /// <summary>
        /// Called once directly and then by the timer with the seconds left until dtEnd.
        /// </summary>
        void ProgressTick(double remaining)
        {
            _remaining = remaining;

            // on transport
            string text = Models.i18n.Get(
                "outpost.transport.progress.duration",
                "duration", Utilities.FormatTime(_remaining));

            // Texts are assigned only when they differ from what is shown.
            if (text != progressText.text)
                progressText.text = text;

            // update progressbar
            progress.value = progress.maxValue - (int)_remaining;

            // update button text
            text = Models.i18n.Get(
                "outpost.transport.complete",
                "coins", BuyAndStart.GetCoinsForTime(_remaining));

            if (text != buttonCaption.text)
                buttonCaption.text = text;
        }

        void AdjustStatus(Map.Transport transport)
        {
            // Exactly one of the loaded truck and the empty truck is shown, depending on whether
            // the transport is returning.
            truck.SetActive(!transport.IsReturn());
            truckEmpty.SetActive(transport.IsReturn());
        }

        void AdjustButton(Map.Transport transport)
        {
            // For states that are not loading, unloading or moving, the button is left as it was.
            if (transport.IsLoading())
            {
                button.GetComponent<Image>().color = _green;
                buttonCaption.text = Models.i18n.Get("outpost.transport.start");

                Wares.BuildingWares wares;

                // no direct access because of buildingwares/town duality
                button.interactable = Models.town.buildings[_transport].level > 0
                                      && Models.wares.buildings.TryGetValue(_depot, out wares)
                                      && wares.wares > 0;
            }
            else if (transport.IsUnloading())
            {
                button.GetComponent<Image>().color = _green;
                buttonCaption.text = Models.i18n.Get("outpost.transport.unload");

                // Unloading needs something on board.
                button.interactable = transport.amount > 0;
            }
            else if (transport.IsMoving())
            {
                button.GetComponent<Image>().color = _gold;

                double remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;
                buttonCaption.text = Models.i18n.Get(
                    "outpost.transport.complete",
                    "coins", BuyAndStart.GetCoinsForTime(remaining));

                // Once the remaining time reaches 0 the paid finish is disabled.
                button.interactable = remaining > 0;
            }
        }

        public void OnButtonClick()
        {
            var transport = Models.map.transports[_type];

            if (transport.IsLoading())
            {
                // play sound on start
                Sound.BUTTON.Play();

                // start
                new StartTransport(_type).SetButton(button).Run();
            }
            else if (transport.IsUnloading())
            {
                // storage full
                if (Models.town.wares[_type] >= Models.town.maxWares[_type])
                {
                    Dialog.Show(
                        Models.i18n.Get("town.storage.full.title"),
                        Models.i18n.Get("town.storage.full.text",
                            "resourcename", Models.i18n.Get(_type)));

                    return;
                }

                // remember current transport amount
                int old = Models.town.wares[_type];
                // Both values are taken before the action so the callback can compute how much
                // arrived.
                int load = Models.map.transports[_type].amount;

                // unload
                new UnloadTransport(_type).SetButton(button).Run(_ =>
                {
                    // coins
                    Sound.TRANSFER_WARES.Play();

                    // refresh
                    parent.Refresh<OutpostSectionSell>();

                    // Wares still on the transport mean the town storage filled up. For example,
                    // old 90, load 50 and a town maximum of 100 gives 100 - 90 = 10 moved out of
                    // 50.
                    if (Models.map.transports[_type].amount > 0)
                        ShowStorageFullMessage(Models.town.wares[_type] - old, load, _type);
                });
            }
            else if (transport.IsMoving())
            {
                // The price uses _remaining from the latest tick rather than recomputing it at
                // click time.
                Dialog.ConfirmBuy<DefaultResult>(
                    BuyAndStart.GetCoinsForTime(_remaining),
                    new FinishTransport(Models.map.transports[_type]));
            }
        }

        /// <summary>
        /// Public and static so other sections can report a partial unload for any ware type. The
        /// depot name comes from the ware's shop building key.
        /// </summary>
        public static void ShowStorageFullMessage(int wares, int maxWares, string wareType)
        {
            Dialog.Show(
                Models.i18n.Get("town.storage.full.title"),
                Models.i18n.Get("outpost.unload.partial",
                    "wares", wares,
                    "maxWares", maxWares,
                    "wareType", Models.i18n.Get(wareType),
                    "depotType", Models.i18n.Get("building." + WARETYPE_TO_SHOP[wareType] + ".name")));
        }
    }
}
