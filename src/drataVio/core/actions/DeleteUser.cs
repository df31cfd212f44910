/*
 * Sends a request to delete the user's account. After it succeeds, the game quits.
 */
using scene;

namespace drataVio.core.actions {

	public class DeleteUser : AbstractUpdate<DefaultResult> {
		
		public DeleteUser () : base("deleteUser") {
		}
		
		protected override void OnSuccess (DefaultResult result) {
			// The base handling runs first, then the game quits.
			base.OnSuccess (result);
			GameController.instance.Quit ();
		}
	}
}
