/*
 * Action "resetTraining" that sends the given reset kind under the key "type".
 */
namespace drataVio.core.actions
{
    public sealed class ResetTraining : AbstractUpdate<DefaultResult>
    {
        public ResetTraining(string resetType)
            : base("resetTraining")
        {
            AddField("type", resetType);
        }
    }
}
