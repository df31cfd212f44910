/*
 * Shows the offer button while the payment model has an active offer, with a countdown to that
 * offer's end. Both are rebuilt whenever a Payment change is raised, and clicking opens the
 * payment popup with the current offer.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using scene.ui;
using UnityEngine.UI;
using UnityEngine;

public class PaymentOfferToggler : MonoBehaviour
{
    public Button offerButton;
    public Text offerCountdown;
    private TimerController.Timer _timer;

    /// <summary>
    /// Subscribed in Start and removed, with the countdown, when this object is destroyed.
    /// </summary>
    void Start () {
        ChangeEventSource<Payment>.Changed += OnPaymentChanged;
    }

    void OnDestroy () {
        ChangeEventSource<Payment>.Changed -= OnPaymentChanged;
        TimerController.DeregisterTimer(_timer);
    }

    private void Refresh()
    {
        offerButton.SetActive(Models.payment.HasActiveOffer());

        if (!Models.payment.HasActiveOffer())
            return;

        // The previous timer is dropped first, so after repeated changes only one timer writes to
        // offerCountdown.
        if (_timer != null)
        {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        // The text is filled at once from the time left until dtEnd, so it is current before
        // OnTick first runs.
        offerCountdown.text =
            Utilities.FormatTime(Models.payment.offer.dtEnd.Subtract(App.ServerNow));
        _timer = TimerController.RegisterTimer(Models.payment.offer.dtEnd, OnTick, 1);
    }

    private void OnTick(double remaining)
    {
        offerCountdown.text = Utilities.FormatTime(remaining);
    }

    void OnPaymentChanged(object sender, ChangedArgs<Payment> e)
    {
        Refresh();
    }

    public void ShowPaymentPopup() {
        UiController.overlay.paymentPopup.Show(Models.payment.offer);
    }
}
