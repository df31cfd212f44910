/*
 * Action "logoutUser" with no fields; once it succeeds, the game quits through GameController.
 */
using scene;

namespace drataVio.core.actions
{
    public class LogoutUser : AbstractUpdate<DefaultResult>
    {
        public LogoutUser()
            : base("logoutUser")
        {
        }

        protected override void OnSuccess(DefaultResult result)
        {
            GameController.instance.Quit();
        }
    }
}
