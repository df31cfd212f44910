/*
 * Action "payMicrosoftPayment" that sends a single receipt string in the "receipt" field.
 */
namespace drataVio.core.actions
{
    public class PayMicrosoftPayment : AbstractUpdate<DefaultResult>
    {
        public PayMicrosoftPayment(string receipt)
            : base("payMicrosoftPayment")
        {
            AddField("receipt", receipt);
        }
    }
}
