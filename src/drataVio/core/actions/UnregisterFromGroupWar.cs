/*
 * Action "unregisterFromGroupWar" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    public sealed class UnregisterFromGroupWar : AbstractUpdate<DefaultResult>
    {
        public UnregisterFromGroupWar()
            : base("unregisterFromGroupWar")
        {
        }
    }
}
