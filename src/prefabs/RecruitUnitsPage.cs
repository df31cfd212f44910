using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.models.types;
using drataVio.core;
using drataVio.core.actions;
using drataVio.town;
using scene.audio;
using drataVio.tutorial;


namespace prefabs {

/// <summary>
/// Recruit page for the unit class matching the GameObject tag; the slider, the input field and the
/// button are all recomputed by Refresh.
/// </summary>
public class RecruitUnitsPage : Page {

	public InputField inputNum;
	public Slider sliderNum;
	public UpgradeButton2 btnRecruit;
	public UpgradeResource money;
	public UpgradeResource time;

	public Transform unitContainer;
	public Image unitBonus;
	public Material greyscaler;

	// unit count
	public Slider unitCount;
	public Text unitCountText;

	// default and warning colors
	static readonly Color _defaultColor = new Color32(1, 173, 239, 255);
	static readonly Color _warningColor = new Color32(195, 95, 95, 255);

	
	UnitClass _unitClass;


	public override string GetTitle() {
		return _unitClass.GetTitle();
	}


	void Awake() {
		inputNum.contentType = InputField.ContentType.IntegerNumber;
		inputNum.keyboardType = TouchScreenKeyboardType.NumberPad;
		inputNum.inputType = InputField.InputType.Standard;
		inputNum.shouldHideMobileInput = false;
	}


	void OnEnable() {
		scene.ui.UiController.overlay
			.AddTutorialStep(Tutorial.BarracksStep()) // add tutorial step
			.Show(); // show tutorial

		// The unit class is resolved once from the tag and reused on later enables.
		if (_unitClass == null) {
			_unitClass = UnitClass.FromBuildingType(tag);
		}

		Refresh();
		
		ChangeEventSource<Town>.Changed += OnTownChanged;
		ChangeEventSource<User>.Changed += OnUserChanged;
	}


	void OnDisable() {
		ChangeEventSource<Town>.Changed -= OnTownChanged;
		ChangeEventSource<User>.Changed -= OnUserChanged;
	}


	private void OnTownChanged(object sender, ChangedArgs<Town> args) {
		// If something in the town changes, I need to refresh the display
		// for counting toward the unit limit. So using OnSliderChanged isn't
		// only for sliding.
		OnSliderChanged();
	}

	private void OnUserChanged(object sender, ChangedArgs<User> args) {
		// A null Old value means the first notification, so both bonus and skin are applied then.
		if (args.Old == null || args.Old.currentUnitBonus != args.Now.currentUnitBonus) {
			SetUnitBonus(args.Now.currentUnitBonus);
		}
		if (args.Old == null || args.Old.currentUnitSkin != args.Now.currentUnitSkin) {
			SetUnitSkin(args.Now.currentUnitSkin);
		}
	}


	public void SetUnitBonus(string unitBonus) {
		this.unitBonus.sprite = Models.con.unitBonusItems[unitBonus].icon;
	}


	public void SetUnitSkin(string unitSkin) {
		// Each call adds another handler to the resource event without removing earlier ones, and
		// Refresh calls this on every slider move.
		scene.ResourceHolder.LoadResourceEvent += (resources) => {
			foreach (Transform unitChild in unitContainer) {
				Constants.Unit unitCon = Models.con.units[unitChild.name];
				Constants.UnitSkin skinCon = Models.con.unitSkins[Models.user.currentUnitSkin];
				unitCon.GetSkinnedImage(skinCon, (sprite) => {
					var image = unitChild.GetComponent<Image>();
					image.sprite = sprite;
					// Locked units are drawn through the greyscale material.
					if (!unitCon.IsUnlocked()) {
						image.material = greyscaler;
					}
				});
			}
		};
	}


	private void Refresh(int num = -1) {
		// first unit!
		Constants.Unit firstUnit = _unitClass.GetFirstUnit();

		// get unit count
		int recruitableUnitCount = _unitClass.GetRecruitableUnitCount();
		int nextUnitCount = _unitClass.GetNextUnitCount();

		// don't let people recruit more than they can really get
		if(num < 0 || num > recruitableUnitCount) {
			num = recruitableUnitCount; // we might have more than max recruitable from the slider
		}

		// refresh output fields
		int numUnits = (num > 0) ? num : 1; // avoid NaN if default or zero
		int time = (int)(firstUnit.GetDuration() * numUnits);
		Ware cost = firstUnit.costs * numUnits;
		this.time.SetTime(time);
		money.SetValues(cost.money, Models.town.wares.money);

		// set unit bonus information
		SetUnitBonus(Models.user.currentUnitBonus);
		SetUnitSkin(Models.user.currentUnitSkin);

		// unit limit and count
		int _numUnits = _unitClass.GetUnitCount();
		int _maxUnits = _unitClass.GetMaxUnitCount();

		// -> unit progress bar with render texture
		unitCount.value = _numUnits;
		unitCount.maxValue = _maxUnits;
		unitCountText.text = _numUnits + " | " + _maxUnits;
		// The bar turns to the warning color once no more units can be recruited.
		unitCount.fillRect.GetComponent<Image>().color = (recruitableUnitCount > 0) ? _defaultColor : _warningColor;

		// upgrade button
		int coins = BuyAndStart.GetCoinsForCost(firstUnit.costs * (num));
		// With no free slots but queued units, the button offers to finish the queue for coins.
		if (recruitableUnitCount == 0 && nextUnitCount > 0) {
			this.btnRecruit.SetLabel(Models.i18n.Get("units.finish", new object[] { "num", _unitClass.GetNext().GetCompletionCoins() }));
			this.btnRecruit.SetStyle(UpgradeButton2.Style.COINS);
		}
		else if (recruitableUnitCount == 0) {
			this.btnRecruit.SetLabel(Models.i18n.Get("units.limitReached"));
			this.btnRecruit.SetStyle(UpgradeButton2.Style.DEFAULT);
		}
		else if (coins > 0) {
			this.btnRecruit.SetLabel(Models.i18n.Get("units.buyAndStart", new object[] { "num", coins }));
			this.btnRecruit.SetStyle(UpgradeButton2.Style.COINS);
		}
		else {
			this.btnRecruit.SetLabel(Models.i18n.Get("units.recruit"));
			this.btnRecruit.SetStyle(UpgradeButton2.Style.DEFAULT);
		}

		// Check user level is high enough
		bool unlocked = firstUnit.IsUnlocked();

		// set input and value
		inputNum.text = num.ToString();
		inputNum.interactable = (recruitableUnitCount > 0) && unlocked;
		// The button stays enabled at zero units when a queue can be finished.
		btnRecruit.interactable = unlocked && (num > 0 || nextUnitCount > 0);

		// set slider, min and max
		sliderNum.maxValue = recruitableUnitCount;
		sliderNum.value = num;
		sliderNum.interactable = (recruitableUnitCount > 0) && unlocked;
	}


	public void OnInputValueChanged() {
		int number;

		if (!int.TryParse(inputNum.text, out number)) {
			// Text that is not a number falls back to the current slider value.
			number = (int)sliderNum.value;
		}

		Refresh(number);
	}


	public void OnSliderChanged() {
		Refresh((int)sliderNum.value);
	}


	public void OnRecruitButtonClick() {
		int recruitableUnitCount = _unitClass.GetRecruitableUnitCount();

		// if we don't have unit_blocked and have a work queue, offer to finish it
		if (recruitableUnitCount == 0 && _unitClass.GetNextUnitCount() > 0) {
			var finishCoins = _unitClass.GetNext().GetCompletionCoins();
			Dialog.ConfirmBuy<DefaultResult>(finishCoins, new FinishNext(_unitClass.GetNext().nextID));
			return;
		}

		// get quantity from input
		int number;
		// Out-of-range input is ignored silently; the button gives no feedback.
		if (!int.TryParse(inputNum.text, out number) || number <= 0 || number > recruitableUnitCount) {
			return;
		}

		// coins needed for recruiting
		Constants.Unit firstUnit = _unitClass.GetFirstUnit();
		int coins = BuyAndStart.GetCoinsForCost(firstUnit.costs * number);

		if(coins > 0) {
			Dialog.ConfirmBuy<DefaultResult>(coins, new BuyAndStartUnits(_unitClass, number, coins));
		}
		else {
			new RecruitUnits(_unitClass, number).SetButton(btnRecruit).Run();
		}
	}


	public void OnChangeDefenseClicked() {
		Sound.WINDOW_OPEN.Play();
		scene.transitions.Transitions.FadeAndPanTo(new TownController.BattleDefenseState());
	}
}

}
