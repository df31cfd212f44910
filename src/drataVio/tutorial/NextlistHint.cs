/*
 * Tutorial step keyed "nextlist" with localized text. Init has no precondition: every call
 * completes the step and returns true.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using UnityEngine;
using RSG;

namespace drataVio.tutorial
{
	public class NextlistHint : ATutorialStep
	{
		public static string stepName = "nextlist";
		
		public NextlistHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.nextlist");
		}

		public override bool Init()
		{
            Complete();
            return true;
		}
	}
}
