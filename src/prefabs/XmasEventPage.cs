/*
 * Shows the event's star progress and enables the reward claim once enough stars are collected.
 * Each user change passes the event data to Init, which leaves the page as it is when the data is
 * null. The claim button runs ClaimXmasReward.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.core;
using drataVio.core.actions;


namespace prefabs {

public class XmasEventPage : Page {

	// locally defined components
	public Text description;
	public Slider progress;
	public Text progressText;

	public Button claimReward;


	public override string GetTitle() {
		return Models.i18n.Get("xmasEvent.pageTitle");
	}


	void OnEnable() {
		ChangeEventSource<User>.Changed += OnUserChanged;
	}


	void OnDisable() {
		ChangeEventSource<User>.Changed -= OnUserChanged;
	}


	private void OnUserChanged(object sender, ChangedArgs<User> args) {
		Init(args.Now.xmasEvent);
	}

	
	/**
	 * Initialize progress
	 */
	public void Init(User.XmasEvent xmasData) {
		if(xmasData == null) {
			// no data
			return;
		}

		// init progress values
		this.progress.maxValue = xmasData.starsNeeded;
		// maxValue is set first, so a star count above the old maximum is not clamped by the
		// slider.
		this.progress.value = xmasData.stars;

		// initialize labels
		this.progressText.text = string.Format("{0} / {1}", xmasData.stars, xmasData.starsNeeded);
		this.description.text = Models.i18n.Get("xmasEvent.description", new object[] {
			"stars", Models.i18n.Get("xmasEvent.stars.number.pl", new object[] { "num", xmasData.starsNeeded }).Color("#01ADEF")
		});

		// set button state
		this.claimReward.interactable = xmasData.stars >= xmasData.starsNeeded;
	}
	

	/**
	 * Handle click on claim reward button
	 */
	public void OnClaimRewardClick() {
		
		new ClaimXmasReward().SetButton(this.claimReward).Run();
	}
}

}
