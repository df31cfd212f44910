/*
 * Assigns a ware type to an outpost, sending the ware type string and the outpost id as fields.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class AssignOutpost : AbstractUpdate<DefaultResult> {
        public AssignOutpost(string wareType, int outpostID):base("assignOutpost") {
            this.AddField("wareType", wareType);
            this.AddField("outpostID", outpostID);
        }
    }
}
