/*
 * Action "payApplePayment" sending one receipt string; UnityPaymentController uses it for both
 * Apple stores.
 */
namespace drataVio.core.actions
{
    public class PayApplePayment : AbstractUpdate<DefaultResult>
    {
        public PayApplePayment(string receipt) 
            : base("payApplePayment")
        {
            AddField("receipt", receipt);
        }
    }
}
