/*
 * Profile tutorial step voiced by the female speaker. Init has no condition: it always completes
 * the step and returns true.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class ProfileHint : ATutorialStep
	{
		public static string stepName = "profile";
		
		public ProfileHint() {
			_name = stepName;
			_useFemaleSpeaker = true;
			_text = Models.i18n.Get("tutorial.step.profile");
		}

		public override bool Init()
		{
			Complete();
			return true;
		}
	}
}
