/*
 * Barracks tutorial hint with localized text. Init marks it complete immediately and always asks
 * for it to be shown.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public class BarracksHint : ATutorialStep {
		//- Consts:
		public static string stepName = "barracks";	


		//- Construction
		public BarracksHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.barracks");
		}


		//- Behaviours
		public override bool Init() {
			Complete();
			return true;
		}
	}
}
