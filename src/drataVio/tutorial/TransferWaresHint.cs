/*
 * Tutorial step that applies once the welcome step is completed, the user has a non-empty name and
 * at least one building holds wares.
 */
using System;
using System.Linq;
using drataVio.models;

namespace drataVio.tutorial
{
	public class TransferWaresHint : ATutorialStep
	{
		public static string stepName = "transferWares";
		public TransferWaresHint() {
			_name = stepName;
		}

		/// <summary>
		/// All three checks must pass before the text is built with the user's name and the step
		/// completes. If any check fails, it returns false without calling Complete.
		/// </summary>
		public override bool Init()
		{
			if (!Tutorial.WelcomeStep().IsCompleted() || String.IsNullOrEmpty(Models.user.name) ||
			    !Models.wares.buildings.Values.Any(x => x.wares > 0))
			{
				return false;
			}
			
			_text = Models.i18n.Get("tutorial.step.transferWares", "name", Models.user.name);
			Complete();
			return true;
		}
	}
}
