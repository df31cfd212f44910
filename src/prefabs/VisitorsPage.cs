/*
 * Shows the visitors of one decoration. OnEnable shows the loading hint and hides the list. Init
 * then fetches the visitors and replaces the hint with either the list or the no-data hint.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

namespace prefabs {
	public class VisitorsPage : Page
	{
		public VisitorsScroller scroller;
		public GameObject loadingHint;
		public GameObject noDataHint;

		protected TownDecoration _decoration;

		/// <summary>
		/// Gets the title for the page (window header).
		/// </summary>
		/// <returns>The title.</returns>
		public override string GetTitle() {
			return Models.i18n.Get("visitorList",
				"name", _decoration.GetName());
		}

		public void Init(TownDecoration decoration) {
			_decoration = decoration;

			new GetVisitors(_decoration.id).Run(result => {
				scroller.SetData(_decoration, result.visitors);
				// The scroller is refreshed and shown only when there are visitors; an empty
				// result leaves it hidden.
				if (result.visitors.Count > 0) {
					scroller.Refresh();
					scroller.SetActive(true);
				}

				loadingHint.SetActive(false);
				noDataHint.SetActive(result.visitors.Count == 0);
			});

		}

		void OnEnable() {
			scroller.SetActive(false);
			loadingHint.SetActive(true);
		}
	}
}
