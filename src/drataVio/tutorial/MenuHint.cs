/*
 * Menu tutorial step voiced by the female speaker. Init always completes it and returns true.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class MenuHint : ATutorialStep
	{
		public static string stepName = "menu";
		public MenuHint() {
			_name = stepName;
			_useFemaleSpeaker = true;
			_text = Models.i18n.Get("tutorial.step.menu");
		}

		public override bool Init()
		{
			Complete();
			return true;
		}
	}
}
