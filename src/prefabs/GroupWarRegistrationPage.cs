/*
 * Shows whether the user's group is registered for the next group war and offers register or
 * unregister buttons. The page redraws through Refresh whenever the group model raises Changed,
 * and again after each register or unregister action completes. It hides its window when the user
 * has no group or a group war is already running.
 */
using UnityEngine;

using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;


namespace prefabs {
	public class GroupWarRegistrationPage : Page {

		public GameObject registerButton;
		public GameObject unregisterButton;
		public Logo logo;
		public UnityEngine.UI.Text regText;

		public override string GetTitle() {
			return Models.i18n.Get("groupSectorTitle");
		}

		/// <summary>
		/// Subscribed only while enabled and removed in OnDisable, so an inactive page does not
		/// redraw on group changes.
		/// </summary>
		void OnEnable() {
			Group.Changed += OnGroupChanged;
		}

		void OnDisable() {
			Group.Changed -= OnGroupChanged;
		}

		void Refresh() {
			if (Models.user.hasGroup == false) {
				Window.Hide();
				return;
			}

			// group war is running
			if (Models.group.groupWar != null) {
				Window.Hide();
				return;
			}

			var registration = Models.group.groupWarRegistration;
			if (registration == null) {
				unregisterButton.SetActive(false);
				// With no registration, the register button appears only when the group passes the
				// registration check, and the status text container is hidden.
				registerButton.SetActive(Models.group.CanRegisterForGroupWar());
				regText.transform.parent.gameObject.SetActive(false);
			}
			else {
				var statusText = Models.i18n.Get("groupWar.registration.memberText",
													"name", registration.member.name.Bold().Color("#01ADEFFF"),
													"time", registration.dt.ToLocalTime().ToString("t").Bold().Color("#00AA3DFF"));
				regText.text = statusText;
				registerButton.SetActive(false);
				unregisterButton.SetActive(Models.group.CanUnregisterFromGroupWar());
				regText.transform.parent.gameObject.SetActive(true);
				logo.SetData(registration.member, true);
			}
		}

		public void Register() {
			// Checked here as well as in Refresh, so a button left visible still produces the
			// minimum-members error instead of sending the request.
			if (Models.group.CanRegisterForGroupWar() == false) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("groupWar.registration.errMinMembers"));
				return;
			}
			new RegisterForGroupWar()
				.Run((result) => {
						Refresh();
					});
		}

		public void Unregister() {
			new UnregisterFromGroupWar()
				.Run((result) => {
						Refresh();
					});
		}

		public void OnGroupChanged(object sender, ChangedArgs<Group> args) {
			Refresh();
		}
	}
}
