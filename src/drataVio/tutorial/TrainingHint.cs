/*
 * Training tutorial step, the counterpart of NoTrainingHint.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class TrainingHint : ATutorialStep
	{
		public static string stepName = "training";

		public TrainingHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.training");
		}

		/// <summary>
		/// Level 0 returns false without calling Complete. Any other level, including a negative
		/// one, completes the step and returns true.
		/// </summary>
		public override bool Init()
		{
			if (Models.town.buildings["training"].level == 0)
			{
				return false;
			}
			Complete();
			return true;
		}
	}
}
