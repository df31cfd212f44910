/*
 * Action "refreshPayment" whose Result extends DefaultResult with the current payment offer.
 */
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class RefreshPayment : AbstractUpdate<RefreshPayment.Result>
    {
        public RefreshPayment()
            : base("refreshPayment")
        {
        }

        public class Result : DefaultResult
        {
            public drataVio.models.Payment.Offer offer;
        }
    }
}
