/*
 * Hint for a town whose training building has not been built yet.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class NoTrainingHint : ATutorialStep
	{
		public static string stepName = "noTraining";

		public NoTrainingHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.noTraining");
		}

		/// <summary>
		/// Both paths call Complete, so the step ends up completed either way. Only the result
		/// differs: false once the training level is above 0, and true otherwise.
		/// </summary>
		public override bool Init()
		{
			if (Models.town.buildings["training"].level > 0)
			{
				Complete();
				return false;
			}
			Complete();
			return true;
		}
	}
}
