/*
 * Action "registerForGroupWar" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    public sealed class RegisterForGroupWar : AbstractUpdate<DefaultResult>
    {
        public RegisterForGroupWar()
            : base("registerForGroupWar")
        {}
    }
}
