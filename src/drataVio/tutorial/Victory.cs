/*
 * Victory tutorial step driven by the user's rank points.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class Victory : ATutorialStep
	{
		public static string stepName = "victory";
		
		public Victory() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.victory");
		}

		/// <summary>
		/// Any positive rank points complete the step, but true is returned only at exactly 1. For
		/// example, 0 returns false without calling Complete, 1 completes and returns true, and 5
		/// completes but returns false.
		/// </summary>
		public override bool Init()
		{
			if (Models.user.rankPoints > 0)
			{
				Complete();
			}
			if (Models.user.rankPoints != 1) { return false; }
			return true;
		}
	}
}
