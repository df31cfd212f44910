/*
 * Avatar tutorial hint, spoken by the female speaker. Init marks it complete at once and always
 * asks for it to be shown.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public class AvatarHint : ATutorialStep {
		//-	Consts and statics:
		public static string stepName = "avatar";


		//- Construction
		public AvatarHint() {
			_name = stepName;
			_useFemaleSpeaker = true;
			_text = Models.i18n.Get("tutorial.step.avatar");
		}


		//- Behaviours
		public override bool Init() {
			Complete();
			return true;
		}
	}
}
