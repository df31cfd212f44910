/*
 * Plays the victory sound when the cleared-map window is enabled. OnClearMapEvent then fills the
 * window from the event's map statistics: medal and region name by iteration, duration, battles,
 * kills, losses and the reward rows.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.audio;
using scene.ui;

namespace prefabs
{
	public class SectorLiberation : FullscreenWindow
	{
		public Image _imgMedal;
		public Text _txtRegionName;
		public Text _txtTime;
		public Text _txtBattles;
		public Text _txtKilled;
		public Text _txtLost;
		public LiberationRewardItem[] rewards;

		void OnEnable()
		{
			Sound.VICTORY.Play();
		}

		public void OnClearMapEvent(ClearMapEvent e)
		{
			var iteration = e.townMapStats.iteration;

			// Iterations above the per-map maximum are logged and clamped, so the medal and region
			// lookups use the last valid one.
			if(iteration > Map.ITERATIONS_PER_MAP)
			{
				Debug.LogWarning("iteration = " + iteration);
				iteration = Map.ITERATIONS_PER_MAP;
			}

			ResourceHolder.LoadResourceEvent += resources => {
				_imgMedal.sprite = resources.mapImagesNamed[iteration];
			};

			_txtRegionName.text = Models.map.GetRegionName(iteration);

			_txtTime.text = Models.i18n.Get("liberation.time", "time", ((double)e.townMapStats.duration).FormatTime());
			_txtBattles.text = Models.i18n.Get("liberation.battles", "battles", e.townMapStats.ops.ToString("N0"));
			_txtKilled.text = Models.i18n.Get("liberation.killed", "killed", e.townMapStats.killed.ToString("N0"));
			_txtLost.text = Models.i18n.Get("liberation.lost", "lost", e.townMapStats.lost.ToString("N0"));

			// init reward items
			foreach (var item in rewards)
			{
				// The rankPoints row reads its own statistic. Other rows look up their type in the
				// rewards dictionary, and a missing type counts as zero, which hides the row.
				if (item.type == "rankPoints")
					item.Init(e.townMapStats.rankPoints);
				else
				{
					int value;
					item.Init(e.townMapStats.rewards.TryGetValue(item.type, out value) ? value : 0);
				}
			}
		}
	}
}
