/*
 * Defense tutorial hint with localized text. Init marks it complete immediately and always asks
 * for it to be shown.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public class DefenseHint : ATutorialStep {
		//- Consts:
		public static string stepName = "defense";	


		//- Construction
		public DefenseHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.defense");
		}


		//- Behaviours
		public override bool Init() {
			Complete();
			return true;
		}
	}
}
