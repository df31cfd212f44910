/*
 * PvP tutorial step. Init returns false while the user has fewer than 1 rank point; otherwise it
 * completes and returns true.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class PVPHint : ATutorialStep
	{
		public static string stepName = "pvp";
		public PVPHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.pvp");
		}

		public override bool Init()
		{
			if (Models.user.rankPoints < 1) { return false; }
			Complete();
			return true;
		}
	}
}
