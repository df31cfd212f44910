/*
 * Keeps the current discount offer fetched from the payment server and refreshes it on a timer.
 * Init creates the singleton and must run before Refresh. Each refresh either waits in a coroutine
 * for network reachability or posts the user and game IDs. A successful response replaces the
 * offer, reschedules the timer and notifies listeners, while failures reschedule without touching
 * the offer. The timer normally fires five minutes ahead, or just after an active offer ends if
 * that comes sooner.
 */
using System;
using BestHTTP;
using BestHTTP.Forms;
using drataVio.core;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.models {
    public sealed class Payment : ChangeEventSource<Payment> {

        // ==[ CLASSES ]========================================================

        public class Offer {

            public int offerID;
            public string type = string.Empty;
            public int percent;
            public DateTime dtEnd = DateTime.MinValue;

            public bool IsEmpty() {
                // An offer counts as empty only when it has no discount and is not the starter
                // type, so a 0% starter offer still counts as active.
                return percent == 0 && type != "starter";	// Starter offer has 0% discount
            }

            public bool IsStarter() {
                return type == "starter";
            }

        }


        // ==[ FIELDS ]=========================================================

        public static readonly string BASE_URL = Environment.GetEnvironmentVariable("PAYMENT_URL") ?? "https://pay.example/";
        static readonly Uri ENDPOINT = new Uri(BASE_URL + "api/unity.php");
        static readonly TimeSpan AUTO_REFRESH_MINUTES = TimeSpan.FromMinutes(5);
        static readonly TimeSpan REQUEST_TIMEOUT = TimeSpan.FromSeconds(30);
        static readonly TimeSpan CONNECT_TIMEOUT = TimeSpan.FromSeconds(10);

        TimerController.Timer _timer;
        Coroutine _waitingRequestCoroutine;

        public Offer offer = new Offer();


        // ==[ METHODS ]========================================================
        // <<Models>>
        public override Models.Types type { get { return Models.Types.payment; } }

        public static void Init() {
            // A second Init throws instead of replacing the existing instance.
            if (instance != null)
                throw new InvalidOperationException("Payment has already been initialized!");

            instance = new Payment();
            instance.version = 1;	// Avoid ChangeEventModel from being in an uninitialized state
        }

        public static void Refresh() {
            instance.RefreshPayment();
        }

        public void RegisterTimer() {
            // Delete any scheduled timers
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            // Sometimes Unity/API send can return old dates, resulting in an endless loop here
            // Jump at least AUTO_REFRESH_MINUTES into the future to avoid this
            DateTime now = App.ServerNow.Add(AUTO_REFRESH_MINUTES);

            // An active offer that ends sooner, but has not ended yet, moves the refresh to 3
            // seconds after its end, so the expired offer is replaced quickly.
            if (Payment.instance.HasActiveOffer() && Payment.instance.offer.dtEnd < now && Payment.instance.offer.dtEnd > App.ServerNow) {
                // Example: at 12:00 server time the default refresh is 12:05; an active offer
                // ending at 12:02 moves it to 12:02:03, while an offer that ended at 11:59 leaves
                // it at 12:05.
                now = Payment.instance.offer.dtEnd.Add(TimeSpan.FromSeconds(3));
            }

            _timer = TimerController.RegisterTimer(now, RefreshPayment);
        }

        private System.Collections.IEnumerator WaitForNetwork() {
            while (Application.internetReachability == NetworkReachability.NotReachable) {
                yield return null;
            }

            RefreshPayment();
        }

        private void RefreshPayment() {
            // Cancelling any pending wait keeps at most one network-wait coroutine running.
            if (_waitingRequestCoroutine != null) {
                App.instance.StopCoroutine(_waitingRequestCoroutine);
            }

            if (Application.internetReachability == NetworkReachability.NotReachable) {
                _waitingRequestCoroutine = App.instance.StartCoroutine(WaitForNetwork());
                return;
            }

            var request = new HTTPRequest(ENDPOINT, HTTPMethods.Post, (rq, raw) => {
                // Transport failures without a network wait for connectivity and retry; with a
                // network they, like server errors, retry on the timer.
                if (rq.State == HTTPRequestStates.Error || rq.State == HTTPRequestStates.ConnectionTimedOut) {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                        _waitingRequestCoroutine = App.instance.StartCoroutine(WaitForNetwork());
                    else
                        this.RegisterTimer();
                    return;
                }

                // A missing or unsuccessful response keeps the current offer and retries on the
                // timer.
                if (raw == null || !raw.IsSuccess) {
                    // Try to call this again later
                    this.RegisterTimer();
                    return;
                }

                // The offer is replaced as a whole; fields absent from the response keep the Offer
                // defaults of an empty type, 0% and DateTime.MinValue.
                this.offer = JsonConvert.DeserializeObject<Offer>(raw.DataAsText, new JsonSerializerSettings {
                    NullValueHandling = NullValueHandling.Include,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    TypeNameHandling = TypeNameHandling.None
                });

                // The timer is rescheduled from the new offer before listeners are notified.
                RegisterTimer();
                ChangeEventSource<Payment>.MaybeFireChanged(this);
            });

            var form = new HTTPUrlEncodedForm();
            form.AddField("userID", Models.user.userID.ToString());
            form.AddField("gameID", Models.con.game.gameID.ToString());
            form.AddField("version", "2");

            request.ConnectTimeout = CONNECT_TIMEOUT;
            request.Timeout = REQUEST_TIMEOUT;
            request.SetForm(form);
            request.Send();
        }

        public bool HasActiveOffer() {
            return !offer.IsEmpty();
        }

    }
}
