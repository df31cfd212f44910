/*
 * Shows the result of one group war. SetData must run before the window is enabled; otherwise
 * OnEnable closes the fullscreen overlay and throws. An active war opens straight into the
 * details, a finished one into the overview. Closing the details of an active war closes the
 * window, while for a finished war it returns to the overview. Closing the overview either calls
 * Next on the overlay feedback or opens the group pages at the wars page, depending on the flag
 * passed to SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;

namespace prefabs
{
	public class GroupWarResult : FullscreenWindow
	{
		public GroupWarOverview overview;
		public GroupWarDetails details;

		private GetGroupWarInfo.GroupWarInfo _groupWar;
		private bool _useFeedbackController;

		public void SetData(GetGroupWarInfo.GroupWarInfo groupWar, bool useFeedbackController = false)
		{
			_groupWar = groupWar;
			_useFeedbackController = useFeedbackController;
		}

		void OnEnable()
		{
			if(_groupWar == null)
			{
				UiController.overlay.HideFullscreen();
				throw new ArgumentNullException("groupWar not set");
			}

			if(_groupWar.IsActive())
				ShowDetails();
			else
				ShowOverview();
		}

		public void ShowOverview()
		{
			details.SetActive(false);
			overview.Init(_groupWar);
			overview.SetActive(true);
		}

		public void HideOverview()
		{
			if(_useFeedbackController)
				UiController.overlay.feedback.Next();
			else
				UiController.overlay.ShowFullscreen<GroupPagesController>(
					"group",
					p => { p.gotoGroupWarsPage = true; }
				);
		}

		public void ShowDetails()
		{
			overview.SetActive(false);
			details.Init(_groupWar);
			details.SetActive(true);
		}

		public void HideDetails()
		{
			if(_groupWar == null || _groupWar.IsActive())
				UiController.overlay.HideFullscreen();
			else
			{
				overview.SetActive(true);
				details.SetActive(false);
			}
		}

		public void ShowOwnProfile()
		{
			GroupHelpers.DisplayProfile(Models.group);
		}

		public void ShowOpponentProfile()
		{
			GroupHelpers.DisplayProfile(_groupWar.opponent);
		}
	}
}
