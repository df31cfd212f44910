/*
 * Renders one row of a decoration's visitor list and, on click, moves to that visitor's town.
 * SetData stores the decoration and entry and draws the row. The visitor profile is given this row
 * through Accept. Only the user-profile Visit fills the fields; the other profile kinds throw
 * NotSupportedException.
 */
using UnityEngine;
using drataVio.models;
using UnityEngine.UI;
using System;
using prefabs;
using scene.transitions;
using drataVio.core;
using static drataVio.models.Constants;
using drataVio.models.profiles;
using drataVio.core.actions;

namespace prefabs {
	public class VisitorEntry : UnityEngine.EventSystems.UIBehaviour, IProfileView {
		public Logo visitorLogo;
		public Image visitorRankIcon;
		public Text visitorName;
		public Text visitorRankName;
		public Text visitorGroupName;
		public Text timeText;

		protected TownDecoration _decoration;
		protected GetVisitors.VisitorEntry _visitorEntry;

		public void SetData(TownDecoration decoration, GetVisitors.VisitorEntry visitorEntry) {
			_decoration = decoration;
			_visitorEntry = visitorEntry;
			RenderView();
		}

		protected void RenderView() {
			_visitorEntry.visitor.Accept(this);

			// Set time
			var dt = _visitorEntry.dt.ToLocalTime();
			// The stored time is converted to local time first. Visits from today show the clock
			// time, such as 14:05. Older visits show day.month.year instead.
			if (dt.Date == DateTime.Today) {
				timeText.text = dt.ToString("HH:mm");
			} else {
				timeText.text = dt.ToString("dd.MM.yyyy");
			}
		}

		public void Visit(IUserProfile profile) {
			visitorRankIcon.SetActive(true);
			visitorRankName.SetActive(true);
			visitorGroupName.SetActive(true);

			visitorLogo.SetData(profile, true);
			visitorName.text = profile.name;
			visitorRankIcon.sprite = UserHelpers.RankIcon(profile);
			visitorRankName.text = UserHelpers.RankText(profile);
			visitorGroupName.text = UserHelpers.GroupText(profile);
		}
		public void Visit(INpcProfile profile) {
			throw new NotSupportedException("only users can be visitors!");
		}

		public void Visit(IGroupProfile profile) {
			throw new NotSupportedException("only users can be visitors!");
		}

		public void Visit(IAdminProfile profile) {
			throw new NotSupportedException("only users can be visitors!");
		}

		public void OnButtonClicked() {
			// After the fade into the visitor's town, the visitors page opens again for the same
			// decoration.
			Transitions.FadeTo (new drataVio.town.TownController.VisitState (_visitorEntry.visitor), () => {
				Window.Show<VisitorsPage>("visitors",
					(VisitorsPage visitorsPage) => {
						visitorsPage.Init(_decoration);
				});
			});
		}
	}
}
