/*
 * Shows one decoration ware either as a buy offer or as a countdown, depending on whether the
 * user's townVisits holds an entry for that ware type. Init stores the user, decoration and ware
 * type and subscribes OnModelChanged to user and wares model changes. OnModelChanged redraws the
 * button and the countdown, and OnDisable removes both the subscription and the timer. Buying runs
 * a purchase action whose result goes to UpdateUser, which redraws the row with the returned user.
 */
using System;
using UnityEngine;
using scene.audio;
using UnityEngine.UI;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using scene;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs
{
	public class VisitDecorationWare : MonoBehaviour
	{
		// Children
		public GameObject buyWareContainer;
		public GameObject countdownContainer;

		public Image image;
		public Text headline;
		public Text price;
		public UpgradeButton2 btnBuy;
		public Text countdownText;

		// data
		private IUserProfileable _user;
		private TownDecoration _decoration;
		private string _wareType;

		// countdown
		private TimerController.Timer _timer;

		public void Init(IUserProfileable user, TownDecoration decoration, string wareType)
		{
			_user = user;
			_decoration = decoration;
			_wareType = wareType;

			// All information that can be directly set
			headline.text = Models.i18n.Get(string.Format("decorationWare.buy.headline.{0}", _wareType));
			price.text = decoration.wares[_wareType].ToString();
			ResourceHolder.LoadResourceEvent += (ResourceHolder resources) => {
				image.sprite = resources.decorationWareImagesNamed[_wareType];
			};

			Models.AddListener(Models.Types.user | Models.Types.wares, OnModelChanged);
		}

		void OnDisable() {
			Models.RemoveListener(OnModelChanged);
			RemoveTimer();
		}

		void OnModelChanged() {
			// Update buy button
			var coins = BuyAndStart.GetCoinsForCost(new Ware(_decoration.wares[_wareType]));
			if (coins > 0) {
				btnBuy.SetLabel(Models.i18n.Get("decorationWare.buyAndStart",
					"num", coins));
				btnBuy.SetStyle(UpgradeButton2.Style.COINS);
			} else {
				btnBuy.SetLabel(Models.i18n.Get("decorationWare.buy"));
				btnBuy.SetStyle(UpgradeButton2.Style.DEFAULT);
			}

			// Update countdown
			RemoveTimer();
			DateTime dt;
			if (_user.townVisits.TryGetValue(_wareType, out dt)) {
				buyWareContainer.SetActive(false);
				countdownContainer.SetActive(true);
				_timer = TimerController.RegisterTimer(dt, OnSecondTick);
				countdownText.text = Models.i18n.Get("decorationWare.countdown",
					"countdown", Utilities.FormatTime((dt - drataVio.App.ServerNow).TotalSeconds)
				);
			} else {
				buyWareContainer.SetActive(true);
				countdownContainer.SetActive(false);
			}
		}

		private void OnSecondTick(double remaining) {
			countdownText.text = Models.i18n.Get("decorationWare.countdown",
				"countdown", Utilities.FormatTime( remaining));
		}

		private void RemoveTimer() {
			if (_timer == null)
				return;
			TimerController.DeregisterTimer(_timer);
			_timer = null;
		}


		// Events

		public void OnBuyButtonClicked()
		{
			SoundController.PlaySound(Sound.BUTTON);

			var coins = BuyAndStart.GetCoinsForCost(new Ware(_decoration.wares[_wareType]));
			// When coins are needed, the buy-and-start action is handed to the confirm dialog;
			// otherwise the plain buy runs at once, tied to the button.
			if (coins > 0) {
				Dialog.ConfirmBuy(coins,
					new BuyAndStartDecorationWare(_user.userID, _decoration.id, _wareType)
						.SetOnSuccess(UpdateUser)
				);
			} else {
				new BuyDecorationWare(
					_user.userID, _decoration.id, _wareType
				).SetButton(btnBuy).Run(UpdateUser);
			}
		}


		private void UpdateUser(GetUser.Result result)
		{
			_user = result.user;
			OnModelChanged();
			Controllers.town.UpdateOwner(result.user);
		}
	}
}
