/*
 * Action "sellTradeWare" that names the ware by its wareType string.
 */
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class SellTradeWare : AbstractUpdate<DefaultResult>
    {
        public SellTradeWare(string wareType)
            : base("sellTradeWare")
        {
            AddField("wareType", wareType);
        }
    }
}
