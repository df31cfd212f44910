/*
 * Map view tutorial step. Init builds its text with the user's name at that moment, then always
 * completes and returns true.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class MapHint : ATutorialStep
	{
		public static string stepName = "mapView";
		public MapHint() {
			_name = stepName;
		}
		
		public override bool Init()
		{
			_text = Models.i18n.Get("tutorial.step.mapView", "name", Models.user.name);
			Complete();
			return true;
		}
	}
}
