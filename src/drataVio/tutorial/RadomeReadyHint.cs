/*
 * Hint shown once the radome building's level is above 0. Init marks it complete only then;
 * otherwise it stays incomplete and is skipped.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public class RadomeReadyHint : ATutorialStep {
		//- Consts:
		public static string stepName = "radomeReady";	


		//- Construction
		public RadomeReadyHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.radomeReady");
		}


		//- Behaviours 
		public override bool Init() {
			if (Models.town.buildings["radome"].level <= 0) return false;

			Complete();
			return true;
		}
	}
}
