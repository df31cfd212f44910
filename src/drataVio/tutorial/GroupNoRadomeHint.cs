/*
 * Hint for a town whose radome building has level 0 or less. Init always marks it complete but
 * asks for it to be shown only in that case. The "radome" building entry must exist.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public class GroupNoRadomeHint : ATutorialStep{
		//- Consts:
		public static string stepName = "groupeNoRadome";	


		//- Construction
		public GroupNoRadomeHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.groupNoRadome");
		}


		//- Behaviours
		public override bool Init() {
			// Ataque -> Radome == 0
			if (Models.town.buildings["radome"].level>0) {
				Complete();
				return false;
			}

			Complete();
			return true;
		}
	}
}
