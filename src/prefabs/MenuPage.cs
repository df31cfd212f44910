/*
 * Game menu page whose buttons open content windows, the profile or achievements view, external
 * sites and logout. Each enable queues and shows the menu tutorial step.
 */
using UnityEngine;

using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;


using prefabs;
using prefabs.profile;
using scene;
using scene.ui;


namespace prefabs {
	public class MenuPage : Page {
		public GameController gameController;

		void OnEnable() {
			UiController.overlay.AddTutorialStep(Tutorial.MenuStep())
				.Show();
		}

		public override string GetTitle() {
			return Models.i18n.Get("game.menu");
		}

		public void OnContentButtonClick(string contentTag) {
			Window.Show(contentTag);
		}

		public void ShowProfilePage() {
			UserHelpers.DisplayProfile(Models.user);
		}

		public void ShowAchievementPage() {
			UiController.overlay.ShowFullscreen<ProfilePagesController>("profile",
				(p) => {
					p.ShowAchievements();			
				} );
		}

		public void OpenExternalSite(string type) {
			App.OpenExternalSite(type);
		}

		public void OnLogoutButtonClick() {
			// SendMessage calls a method named Logout on the controller's GameObject by name, so
			// renaming that method breaks logout without a compile error.
			gameController.SendMessage("Logout");
		}

		public void OnShowImprintClick () {
			// Only a German locale picks the _de page; every other language falls back to _en.
			App.OpenExternalSite (App.Locale.TwoLetterISOLanguageName == "de" ? "imprint_de" : "imprint_en");
		}

		public void OnShowLegalClick () {
			App.OpenExternalSite (App.Locale.TwoLetterISOLanguageName == "de" ? "legal_de" : "legal_en");
		}
	}
}
