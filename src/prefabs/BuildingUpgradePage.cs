/*
 * Shows one town building, picked by the type key, with its level, costs, requirements, effect
 * panels and an upgrade button, and starts the matching purchase when the button is pressed.
 * Refresh rebuilds the whole page from the shared Models state each time the listener fires. It
 * hands the effect panels to SetAdditionalInfo, which picks one helper by the building's class
 * string. The upgrade click makes the same coin decision as Refresh: finish a queued job for its
 * completion coins, confirm a coin purchase when the coin sum is above zero, or run a plain
 * upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.models.types;
using drataVio.core;
using drataVio.core.actions;
using static drataVio.models.Town;


namespace prefabs {
public class BuildingUpgradePage : Page {

	// locally defined components
	public Image buildingImage;
	public Text level;
	public Text costsTitle;
	public Text description;

	public UpgradeButton2 btnUpgrade;

	public Sprite moneyIcon;
	public GameObject requirementContainer;
	public Text requirementText;
	public GameObject unlockHint;
	public GameObject costsContainer;
	public UpgradeResource money;
	public UpgradeResource time;

	public GameObject defaultEffect;
	public Image defaultEffectIcon;
	public Text defaultEffectText;
	public GameObject storageEffect;
	public Image storageEffectIcon;
	public Text storageEffectText;
	public Slider storageEffectBar;

	/// <summary>
	/// Key into Models.town.buildings; every lookup on this page uses it, so it must name an
	/// existing building before OnEnable registers Refresh.
	/// </summary>
	public string type;


	/// <summary>
	/// Refresh runs at once, as Models.AddListener calls a new listener with the models already
	/// loaded, and again on each change of the town or shared models.
	/// </summary>
	void OnEnable() {
		Models.AddListener(
			Models.Types.town | Models.Types.all,
			Refresh
		);
	}


	void OnDisable() {
		Models.RemoveListener(Refresh);
	}


	public void OnUpgradeButtonClick() {
		// Refresh can hide the button, so clicks that still arrive while it is hidden or disabled
		// are dropped here.
		if(!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf) {
			return; // early exit if buttons is disabled
		}

		Building building = Models.town.buildings[type];

		// A non-null next means an upgrade is already queued; the click then offers to finish it
		// for coins and does not start another one.
		NextEntry next = building.GetNext();
		if(next != null) {
			Dialog.ConfirmBuy<DefaultResult>(next.GetCompletionCoins(), new FinishNext(next.nextID));
			return;
		}

		// Job coins plus the coins BuyAndStart gives for the upgrade costs, the same sum Refresh
		// uses for the label; e.g. 0 job coins and 150 cost coins gives 150, so the buy-and-start
		// dialog opens.
		int coins = Models.town.GetJobCoins() + BuyAndStart.GetCoinsForCost(building.upgradeCosts);
		if(coins > 0) {
			Dialog.ConfirmBuy<DefaultResult>(coins, new BuyAndStartBuilding(type, coins));
		}
		else {
			// With a coin sum of zero the upgrade runs directly, and btnUpgrade is handed to the
			// action through SetButton.
			new UpgradeBuilding(type).SetButton(btnUpgrade).Run();
		}
	}


	public override string GetTitle() {
		return Models.town.buildings[type].GetName();
	}

	
	private void Refresh() {
		Debug.Assert(type != null);

		Building building = Models.town.buildings[type];
		Constants.Building con = building.GetCon();

		NextEntry next = building.GetNext();

		// set ware icon
		buildingImage.sprite = con.image;

		// set level
		level.text =	Models.i18n.Get("buildingUpgrade.level") + ": " + building.level +
						(" | " + con.maxLevel).Color("#878787");
		
		SetAdditionalInfo(building, con);

		// show requirement
		unlockHint.SetActive(false);
		// Buildings mapped to an outpost show the unlock hint instead of building requirements.
		if(AOutpostSection.SHOP_TO_OUTPOST.ContainsKey(type)) {
			requirementContainer.SetActive(false);
			unlockHint.SetActive(!Models.map.IsOutpostUnlocked(AOutpostSection.SHOP_TO_OUTPOST[type]));
		}
		else {
			// check if there is a building requirement
			string buildingRequirementError = null;
			// Only the first unmet requirement in enumeration order is reported; the loop breaks
			// once one is found.
			foreach(var entry in building.buildingRequirements) {
				if(Models.town.buildings[entry.Key].level < entry.Value) {
					var buildingName = Models.i18n.Get(string.Format("building.{0}.name", entry.Key));
					var requiredLevel = Models.i18n.Get("level") + " " + entry.Value;
					buildingRequirementError = string.Format(
						"{0} {1} {2}", buildingName, requiredLevel, Models.i18n.Get("missing")
					);
					break;
				}
			}

			// show or hide error
			if(string.IsNullOrEmpty(buildingRequirementError)) {
				requirementContainer.SetActive(false);
			}
			else {
				requirementText.text = buildingRequirementError;
				requirementContainer.SetActive(true);
			}
		}

		// check if we are at max level
		if(building.level < con.maxLevel) {
			// Costs are labelled for the next level, e.g. level 3 of a maximum of 10 shows the
			// costs title with 4; at the maximum level the costs block and its title are hidden
			// instead.
			costsTitle.text =	Models.i18n.Get("costs") + " " +
								Models.i18n.Get("titleLevel") + " " +
								(building.level + 1);
			costsContainer.SetActive(true);
			costsTitle.SetActive(true);
		}
		else {
			costsContainer.SetActive(false);
			costsTitle.SetActive(false);
		}

		// description
		description.text = building.GetDescription();

		// costs and required time
		time.SetTime(building.upgradeDuration);
		// Money is only set when costs exist; otherwise the money row keeps what an earlier
		// Refresh put there.
		if(building.upgradeCosts != null) {
			money.SetValues(building.upgradeCosts.money, Models.town.wares.money);
		}

		// upgrade button
		btnUpgrade.SetActive(true);
		// The button is chosen in this order: upgrade allowed by MayUpgrade (plain or coin label),
		// then a queued upgrade to finish for coins, otherwise hidden.
		if(Models.town.MayUpgrade(building)) {
			// "0" means upgradable without coins
			// "1-n" means upgradable with coins
			int coins = Models.town.GetJobCoins() + BuyAndStart.GetCoinsForCost(building.upgradeCosts);

			if(coins == 0) {
				btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
				btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
			}
			else {
				// N0 groups thousands and drops decimals, e.g. 1500 is shown as 1,500 in an
				// English culture.
				btnUpgrade.SetLabel(Models.i18n.Get("building.buyAndStart", new object[] { "num", coins.ToString("N0") }));
				btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
			}
		}
		else if(next != null) {
			btnUpgrade.SetLabel(Models.i18n.Get("building.complete", new object[] { "num", next.GetCompletionCoins().ToString("N0") }));
			btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
		}
		else if(building.level >= con.maxLevel) { // max level already reached
			btnUpgrade.SetActive(false);
		}
		else {
			btnUpgrade.SetActive(false);
		}
	}


	/// <summary>
	/// Starts with defaultEffect on and storageEffect off, and each branch changes them as needed.
	/// Level 0 and an empty class hide the default effect, and any class not listed falls through
	/// to the defense layout with the primary effect text.
	/// </summary>
	private void SetAdditionalInfo(Building building, Constants.Building con) {
		defaultEffect.SetActive(true);
		storageEffect.SetActive(false);

		// see if we have to do building specific stuff
		if(building.level == 0) {
			defaultEffect.SetActive(false); // no additional infos as long as we don't build it at least once
		}
		else if(con.clazz == "production") {
			SetAdditionalProductionInfo(building, con);
		}
		else if(con.clazz == "storage") {
			SetAdditionalStorageInfo(building, con);
		}
		else if(con.clazz == "energy") {
			SetAdditionalEnergyInfo(building, con);
		}
		else if(con.clazz == "barracks") {
			SetAdditionalUnitsInfo(building, con);
		}
		else if(con.clazz == "training") {
			SetAdditionalTrainingInfo(building, con);
		}
		else if(con.clazz == string.Empty) {
			defaultEffect.SetActive(false);
		}
		else { //defense
			defaultEffectIcon.sprite = con.iconTransparent;
			defaultEffectText.text = building.GetPrimaryEffect();
		}
	}


	/// <summary>
	/// Production shows its primary effect as the rate text, and the building's ware stock against
	/// maxWares in the bar, read from Models.wares by the constant's type.
	/// </summary>
	private void SetAdditionalProductionInfo(Building building, Constants.Building con) {
		defaultEffectIcon.sprite = con.primaryEffectIcon;
		defaultEffectText.text = Models.i18n.Get("outpost.resourceData.text", new object[] {
			"prod", building.primaryEffect.ToString("N0")
		});

		storageEffect.SetActive(true);
		storageEffectIcon.sprite = con.secondaryEffectIcon;
		
		Wares.BuildingWares ware = Models.wares.buildings[con.type];
		storageEffectBar.maxValue = ware.maxWares;
		// maxValue is set before the label reads it back, so the text shows the bar's own limit.
		storageEffectText.text = ware.wares + " | " + storageEffectBar.maxValue;
		storageEffectBar.value = ware.wares;
	}


	/// <summary>
	/// Formats the shared trade price with a fixed number of decimals per resource, e.g. oil with
	/// N2 shows 0.5 as 0.50. Any other resource throws, so only these four may reach it.
	/// </summary>
	private static string FormatTradePrice(string resource) {
		switch (resource) {
		case "uranium":
			return Models.all.tradePrices["uranium"].ToString("N0");
		case "gold":
			return Models.all.tradePrices["gold"].ToString("N1");
		case "oil":
			return Models.all.tradePrices["oil"].ToString("N2");
		case "cobalt":
			return Models.all.tradePrices["cobalt"].ToString("N1");
		default:
			throw new System.ArgumentException("resource = " + resource);
		}
	}

	
	/// <summary>
	/// Storage shows its resource's stock against the town's cap. The price row appears only for
	/// resources other than money, and only those FormatTradePrice accepts.
	/// </summary>
	private void SetAdditionalStorageInfo(Building building, Constants.Building con) {
		defaultEffect.SetActive(false);

		storageEffect.SetActive(true);

		// for money we don't want to show a price
		if(con.resource != "money") {
			defaultEffect.SetActive(true);
			defaultEffectIcon.sprite = moneyIcon;

			// NOTE: CAN'T use primaryEffect and maxWares here, because they are ints
			// and the transmitted prices are floats
			defaultEffectText.text = Models.i18n.Get("outpost.sell.price") + ": " +
									 FormatTradePrice(con.resource);
		}

		storageEffectIcon.sprite = con.primaryEffectIcon;
		storageEffectBar.maxValue = Models.town.maxWares[con.resource];
		storageEffectText.text = Models.town.wares[con.resource] + " | " + storageEffectBar.maxValue;
		storageEffectBar.value = Models.town.wares[con.resource];
	}


	/// <summary>
	/// A barracks whose type is defense shows its primary effect text; any other shows the battle
	/// unit count against primaryEffect as the bar's maximum.
	/// </summary>
	private void SetAdditionalUnitsInfo(Building building, Constants.Building con) {
		defaultEffect.SetActive(false);
		storageEffect.SetActive(true);

		if(building.type == "defense") {
			defaultEffect.SetActive(true);
			storageEffect.SetActive(false);

			defaultEffectIcon.sprite = con.iconTransparent;
			defaultEffectText.text = building.GetPrimaryEffect();
		}
		else {
			var unitClazz = UnitClass.BATTLE;
			storageEffectIcon.sprite = con.iconTransparent;
			storageEffectBar.maxValue = building.primaryEffect;
			storageEffectText.text = unitClazz.GetUnitCount() + " | " + storageEffectBar.maxValue;
			storageEffectBar.value = unitClazz.GetUnitCount();
		}
	}


	/// <summary>
	/// The energy level is shown as a fraction on a 0 to 1 bar, with P0 printing it as a whole
	/// percent, e.g. 0.75 gives 75%.
	/// </summary>
	private void SetAdditionalEnergyInfo(Building building, Constants.Building con) {
		defaultEffect.SetActive(false);
		storageEffect.SetActive(true);
		storageEffectIcon.sprite = con.iconTransparent;
		storageEffectBar.maxValue = 1.0f;
		var level = Models.town.GetEnergyLevel();
		storageEffectText.text = level.ToString("P0");
		storageEffectBar.value = level;
	}


	/// <summary>
	/// Training shows the total points, primaryEffect, in the text, and the spent points against
	/// that total in the bar.
	/// </summary>
	private void SetAdditionalTrainingInfo(Building building, Constants.Building con) {
		defaultEffectIcon.sprite = con.iconTransparent;
		defaultEffectText.text = Models.i18n.Get("training.points.total", new object[] {
			"num", building.primaryEffect
		});

		storageEffect.SetActive(true);
		storageEffectIcon.sprite = con.iconTransparent;
		storageEffectBar.maxValue = building.primaryEffect;
		storageEffectText.text = Models.town.trainingPointsSpent + " | " + storageEffectBar.maxValue;
		storageEffectBar.value = Models.town.trainingPointsSpent;
	}
	

	/// <summary>
	/// Opens the window of the mapped outpost; types without a mapping do nothing.
	/// </summary>
	public void OnUnlockHintClick() {
		if(AOutpostSection.SHOP_TO_OUTPOST.ContainsKey(type)) {
			Window.Show("outpost." + AOutpostSection.SHOP_TO_OUTPOST[type]);
		}
	}
}

}
