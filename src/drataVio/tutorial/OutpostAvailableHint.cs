/*
 * Tutorial step that applies once the user's iteration passes the lowest outpost id.
 */
using System.Linq;
using drataVio.models;
using drataVio.core;

namespace drataVio.tutorial
{
	public class OutpostAvailableHint : ATutorialStep
	{
		public static string stepName = "outpostAvailable";
		public OutpostAvailableHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.outpostAvailable");
		}

		public override bool Init()
		{
			// The minimum is taken over every configured outpost's outpostID. For example, with
			// ids 3 and 5, iteration 3 returns false and iteration 4 completes the step.
			// Enumerable.Min throws on an empty collection.
			if (Models.user.iteration <= Models.con.outposts.Min(x => x.Value.outpostID)) { return false; }
			Complete();
			return true;
		}
	}
}
