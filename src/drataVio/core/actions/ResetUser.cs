/*
 * Action "resetUser" with no fields; after the base success handling runs, the whole game reloads
 * through GameController.
 */
using scene;

namespace drataVio.core.actions
{
    public class ResetUser : AbstractUpdate<DefaultResult>
    {
        public ResetUser()
            : base("resetUser")
        {}

        protected override void OnSuccess(DefaultResult result)
        {
            base.OnSuccess(result);
            GameController.instance.Reload();
        }
    }
}
