/*
 * Action "payGooglePayment" that sends the Google Play receipt JSON and its signature as two
 * separate fields, split apart beforehand by UnityPaymentController.
 */
namespace drataVio.core.actions
{
    public class PayGooglePayment : AbstractUpdate<DefaultResult>
    {
        public PayGooglePayment(string receiptJsonString, string signature)
            : base("payGooglePayment")
        {
            AddField("receiptJsonString", receiptJsonString);
            AddField("signature", signature);
        }
    }
}
