/*
 * Energy hint shown only while the town's energy level is below 1. In that case Init marks it
 * complete; otherwise the hint stays incomplete and is skipped.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public class EnergyHint : ATutorialStep {
		//-	Consts and statics:
		public static string stepName = "energy";	


		//- Construction
		public EnergyHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.energy");
		}


		//- Behaviours
		public override bool Init() {
			if (Models.town.GetEnergyLevel() >= 1) {
				return false;
			} else {
				Complete();
				return true;
			}
		}
	}
}
