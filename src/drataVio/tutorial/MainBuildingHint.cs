/*
 * Tutorial step, keyed "main", that applies once the main building reaches level 2.
 */
using drataVio.models;

namespace drataVio.tutorial
{
	public class MainBuildingHint : ATutorialStep
	{
		public static string stepName = "main";
		
		public MainBuildingHint() {
			_name = stepName;
			_text = Models.i18n.Get("tutorial.step.main");
		}

		/// <summary>
		/// Below level 2 it returns false without calling Complete. At level 2 or higher it
		/// completes and returns true. The "main" entry is read by indexer with no existence check.
		/// </summary>
		public override bool Init()
		{
			if (Models.town.buildings["main"].level < 2)
			{
				return false;
			}
			Complete();
            return true;
		}
	}
}
