/*
 * Fills the payment offer popup from an offer and shows it, or hides it when the offer is empty.
 * While enabled, each Payment change redraws it from the new offer, so an emptied offer closes the
 * popup.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class PaymentPopup : MonoBehaviour {
        public Text title;
        public Text text;
        public Text valid;
        public Text percent;
        public Sprite bgNormal;
        public Sprite bgStarter;
        public Image offerImage;

        private Payment.Offer _offer;
        private void OnEnable()
        {
            ChangeEventSource<Payment>.Changed += OnPaymentChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Payment>.Changed -= OnPaymentChanged;
        }

        public void Show(Payment.Offer offer) {
            if (offer.IsEmpty()) {
                gameObject.SetActive(false);
                return;
            }

            _offer = offer;
            // The starter type gets its own background and a fixed special label; other types show
            // the percent bonus.
            offerImage.sprite = _offer.type == "starter" ? bgStarter : bgNormal;
            title.text = Models.i18n.Get("titleTeaser_" + _offer.type, new object[] { "percent", _offer.percent });
            text.text = Models.i18n.Get("textTeaser_" + _offer.type, new object[] { "percent", _offer.percent }) + "\n";
            // ToString("f") gives the long date with a short time in the local time zone.
            valid.text = Models.i18n.Get("payment.offer.validity", new object[] { "ends", _offer.dtEnd.ToLocalTime().ToString("f") });
            if (_offer.type == "starter")
                percent.text = Models.i18n.Get("payment.offer.special");
            else percent.text = Models.i18n.Get("payment.offer.percent", new object[] { "bonus", (_offer.percent / 100f).ToString("P0") });

            gameObject.SetActive(true);
        }

        void OnPaymentChanged(object sender, ChangedArgs<Payment> args)
        {
            Show(args.Now.offer);
        }
    }    
}
