/*
 * Outpost menu tutorial step with no precondition. Init always completes it and returns true.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class OutpostHint : ATutorialStep
	{
		public static string stepName = "outpostMenu";

		public OutpostHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.outpostMenu");
		}

		public override bool Init()
		{
			Complete();
			return true;
		}
	}
}
