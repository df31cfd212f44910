/*
 * Action "payAmazonPayment" that passes an Amazon user ID and receipt ID on;
 * UnityPaymentController uses it after an Amazon purchase.
 */
namespace drataVio.core.actions
{
    public class PayAmazonPayment : AbstractUpdate<DefaultResult>
    {
        public PayAmazonPayment(string amazonUserID, string receiptID) 
            : base("payAmazonPayment")
        {
            AddField("amazonUserID", amazonUserID);
            AddField("receiptID", receiptID);
        }
    }
}
