/*
 * Runs the shop and payment flows in the Game scene as a player would: it taps HUD buttons and
 * shop tiles, confirms dialogs, and checks the requests sent and the tiles' state. Start returns a
 * list that a Debug.logged handler fills with every error or exception except "couldn't find key"
 * messages, and most tests end by asserting that the list is empty. Server user fields changed
 * with SetUser and payment values changed with Server.Set are put back in finally blocks. Sent
 * counts matching requests across the whole log, so callers compare the counts from before and
 * after an action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.models;
using GameServer;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>The shop and payment jobs as a player runs them, in the host's Game scene.</summary>
	[Collection("Engine")]
	public class ShopJobTests
	{
		/// <summary>Taps the main HUD's button that opens the shop on the page.</summary>
		static void OpenShop(string tag)
		{
			// The HUD button is found by its object name, which is "Shop " followed by the page
			// tag.
			UiController.headUpDisplay.main.transform.Find("Shop " + tag).GetComponent<Button>().onClick.Invoke();
		}

		static T Tile<T>(string tag, Func<T, bool> which = null) where T : Component
		{
			var page = UiController.overlay.shop.pages.Cast<Transform>().First(p => p.CompareTag(tag));
			// Picks the first tile on the tagged page that matches, or the first tile at all when
			// no filter is given.
			return page.GetComponentsInChildren<T>().First(which ?? (t => true));
		}

		/// <summary>Runs the game; collects the errors logged meanwhile, but for the blank art's missing sprites.</summary>
		static List<string> Start()
		{
			Scenes.StartApp(Host.Scenes.BuildGame);
			EngineLoop.RunFrames(3);
			var errors = new List<string>();
			Debug.logged += (type, text) =>
			{
				if ((type == LogType.Exception || type == LogType.Error) && !text.StartsWith("couldn't find key"))
					errors.Add(text);
			};
			return errors;
		}

		/// <summary>Sets a field of the server's user, newer than the client's, and returns the old value.</summary>
		static JsonNode SetUser(string field, string json)
		{
			var user = Server.Model("user");
			var old = user[field];
			user[field] = JsonNode.Parse(json);
			// A higher version makes the client take the changed user on its next reply.
			user["version"] = (int)user["version"] + 1;
			Server.Set("models", "user", user);
			return old;
		}

		static int Sent(string action)
		{
			return Server.Requests().Count(r => r.action == action);
		}

		static bool OpensThePay3Address()
		{
			int opened = Application.openedUrls.Count;
			// Waits until one more address has been opened, then checks that the newest one is the
			// coin shop's.
			return EngineLoop.RunUntil(() => Application.openedUrls.Count > opened, 5) && Application.openedUrls.Last() == "https://pay.example/coins";
		}

		/// <summary>The confirmation dialog's yes, then frames until the dialog has faded out, the action is sent and the page shows its reply.</summary>
		static void Confirm(string action, Func<bool> shows = null)
		{
			int before = Sent(action);
			var dialog = UiController.overlay.dialog;
			Assert.True(dialog.gameObject.activeSelf);
			dialog.btn1.onClick.Invoke();
			// The dialog fades out over frames, so the test waits for it to be inactive, for the
			// request count to grow and, if given, for the page to show the reply.
			Assert.True(EngineLoop.RunUntil(() => !dialog.gameObject.activeSelf && Sent(action) > before && (shows == null || shows()), 5));
		}

		[Fact]
		public void CoinShopOpensThePay3AddressAndListsTheStoresProductsWhosePurchaseStaysUnpaid()
		{
			var errors = Start();
			var overlay = UiController.overlay;
			overlay.ShowCoinShop();
			// Opening the coin shop opens the payment address in the browser.
			Assert.True(OpensThePay3Address());

			OpenShop("shop_store");
			EngineLoop.RunFrames(2);
			Assert.True(overlay.shop.IsActive());
			var tiles = overlay.shop.GetComponentsInChildren<ShopItemCoins>();
			// The store page lists the five coin products in this order.
			Assert.Equal(new[] { "coin_s", "coin_m", "coin_l", "coin_xl", "coin_xxl" }, tiles.Select(t => t._product.GetProductID()));
			Assert.Equal("#starter", overlay.shop.GetComponentInChildren<ShopPageCoins>().starterPackItem._txtName.text);

			int coins = Models.user.coin, paid = Sent("payApplePayment");
			tiles[0].GetComponent<Button>().onClick.Invoke();
			// With test purchases unpaid, the store reports PurchasingUnavailable. No payment
			// request is sent, the coins stay the same, and exactly that one error is logged.
			EngineLoop.RunFrames(10);
			Assert.Equal(paid, Sent("payApplePayment"));
			Assert.Equal(coins, Models.user.coin);
			Assert.Equal("couldn't purchase coin_s because of 'PurchasingUnavailable'", Assert.Single(errors));

			// A paid test purchase goes through to the payment request; the flag is reset in
			// finally so later tests get the unavailable store again.
			UnityPurchasing.TestPurchasesPaid = true;
			try
			{
				tiles[0].GetComponent<Button>().onClick.Invoke();
				Assert.True(EngineLoop.RunUntil(() => Sent("payApplePayment") > paid, 5));
			}
			finally
			{
				UnityPurchasing.TestPurchasesPaid = false;
			}
			// The receipt sent comes from the test purchase of coin_s.
			Assert.StartsWith("test-receipt-coin_s", Server.Requests().Last(r => r.action == "payApplePayment").fields["receipt"]);
		}

		[Fact]
		public void PremiumItemConfirmsBuysShowsActiveAndTheShopSlidesOut()
		{
			var errors = Start();
			OpenShop("shop_items");
			var tile = Tile<ShopItemDefault>("shop_items");
			Assert.True(tile.priceContainer.activeSelf);
			// The server marks the item as owned before the buy, so the buy's reply shows the tile
			// as active.
			var old = SetUser("premiumItems", "{\"jobExtra\": true}");
			try
			{
				tile.button.onClick.Invoke();
				Assert.Equal("Buy it for 50 coins?", UiController.overlay.dialog.message.text);
				Confirm("buyPremiumItem", () => tile.txtActive.gameObject.activeSelf);
				Assert.Equal("jobExtra", Server.Requests().Last().fields["type"]);
				Assert.True(tile.txtActive.gameObject.activeSelf);
				// Once active, the tile hides its price.
				Assert.False(tile.priceContainer.activeSelf);
				UiController.overlay.shop.SlideOut();
				// SlideOut animates, so the shop is still active right after the call and inactive
				// only after more frames.
				Assert.True(UiController.overlay.shop.IsActive());
				Assert.True(EngineLoop.RunUntil(() => !UiController.overlay.shop.IsActive(), 5));
				Assert.Empty(errors);
			}
			finally
			{
				SetUser("premiumItems", old.ToJsonString());
			}
		}

		[Fact]
		public void DurationItemBuysCountsDownAndShowsTheExpiredFeedback()
		{
			var errors = Start();
			OpenShop("shop_duration");
			var tile = Tile<ShopItemDuration>("shop_duration");
			Assert.False(tile.endDuration.gameObject.activeSelf);
			var end = DateTime.UtcNow.AddSeconds(2).ToString("o");
			// The item ends 2 s from now, written in round-trip format.
			var old = SetUser("durationItems", "{\"production\": \"" + end + "\"}");
			try
			{
				tile.button.onClick.Invoke();
				Confirm("buyDurationItem", () => tile.endDuration.gameObject.activeSelf);
				// Depending on timing, the countdown shows 1 or 2 seconds left.
				Assert.Matches("00m 0[12]s", tile.endDuration.text);
				Assert.True(EngineLoop.RunUntil(() => tile.endDuration.text == "00m 00s", 5));

				// The expired event goes out with the next buy's reply.
				Server.AddEvent("{\"$type\": \"durationItemExpiredEvent\", \"type\": \"production\", \"dtEnd\": \"" + end + "\"}");
				tile.button.onClick.Invoke();
				Confirm("buyDurationItem", () => UiController.overlay.feedback.GetComponentInChildren<DurationItemExpiredFeedback>(true));
				var shown = UiController.overlay.feedback.showContainer;
				DurationItemExpiredFeedback feedback;
				// Tutorial popups may sit in front of the expired feedback, so up to five of them
				// are tapped away.
				for (int i = 0; !(feedback = shown.GetComponentInChildren<DurationItemExpiredFeedback>()) && i < 5; i++)
				{
					shown.GetComponentInChildren<TutorialFeedback>().button.onClick.Invoke();
					EngineLoop.RunFrames(2);
				}
				Assert.NotNull(feedback);
				Assert.Contains("Production boost</b> has run out", feedback.titleText.text);
				Assert.Empty(errors);
			}
			finally
			{
				SetUser("durationItems", old.ToJsonString());
			}
		}

		[Fact]
		public void UnitBonusAndSkinActivateAnOwnedOneOrConfirmAndBuy()
		{
			var errors = Start();
			OpenShop("shop_unitBonus");
			// The owned power bonus shows activate; the unowned health bonus shows buy.
			var power = Tile<ShopItemUnitBonus>("shop_unitBonus", t => t.activate.gameObject.activeSelf);
			var health = Tile<ShopItemUnitBonus>("shop_unitBonus", t => t.buy.gameObject.activeSelf);
			// Spaces are removed so the check does not depend on how the percent is spaced.
			Assert.Equal("+10%", power.powerValue.text.Replace(" ", ""));
			power.button.onClick.Invoke();
			// An owned bonus is activated at once, with no dialog.
			Assert.True(EngineLoop.RunUntil(() => Sent("activateUnitBonus") == 1, 5));
			health.button.onClick.Invoke();
			Confirm("buyUnitBonusItem");
			Assert.Equal("health", Server.Requests().Last().fields["type"]);

			OpenShop("shop_unitSkins");
			Tile<ShopItemUnitSkin>("shop_unitSkins", t => t.activate.gameObject.activeSelf).button.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => Sent("activateUnitSkin") == 1, 5));
			Assert.Equal("beta", Server.Requests().Last().fields["type"]);
			// The skin priced 60 is bought only after confirmation.
			Tile<ShopItemUnitSkin>("shop_unitSkins", t => t.buyCaption.text == "60").button.onClick.Invoke();
			Confirm("buyUnitSkin");
			Assert.Equal("gamma", Server.Requests().Last().fields["type"]);
			Assert.Empty(errors);
		}

		[Fact]
		public void TooFewCoinsOpenTheCoinShopInsteadOfSending()
		{
			var errors = Start();
			int before = Server.Requests().Count;
			OpenShop("shop_unitSkins");
			// The skin priced 400 costs more coins than the user has.
			Tile<ShopItemUnitSkin>("shop_unitSkins", t => t.buyCaption.text == "400").button.onClick.Invoke();
			Assert.True(OpensThePay3Address());
			Assert.DoesNotContain(Server.Requests().Skip(before), r => r.action == "buyUnitSkin");
			// No dialog is shown; the coin shop is opened instead, and no buy request is sent.
			Assert.False(UiController.overlay.dialog.gameObject.activeSelf);
			Assert.Empty(errors);
		}

		[Fact]
		public void PaymentOfferCountsDownInTheHudAndPopupAndTheNextRefreshEndsIt()
		{
			var errors = Start();
			var toggler = UiController.headUpDisplay.main.GetComponentInChildren<PaymentOfferToggler>();
			// The offer ends 3 s from now; the old end is kept and written back in finally.
			var end = Server.Set("payment", "dtEnd", DateTime.UtcNow.AddSeconds(3));
			JsonNode percent = null;
			try
			{
				Payment.Refresh();
				// Waits until the client holds the new offer, whose end lies within a minute of
				// now.
				Assert.True(EngineLoop.RunUntil(() => Math.Abs((Models.payment.offer.dtEnd - DateTime.UtcNow).TotalMinutes) < 1, 5));
				Assert.True(toggler.offerButton.gameObject.activeSelf);
				Assert.Matches("00m 0[1-3]s", toggler.offerCountdown.text);
				toggler.offerButton.onClick.Invoke();
				var popup = UiController.overlay.paymentPopup;
				Assert.True(popup.gameObject.activeSelf);
				// The popup shows the offer's 20 percent, with or without a space before the sign.
				Assert.Matches("^20 ?% more coins$", popup.percent.text);

				// With percent 0, the next refresh after the countdown ends the offer, so the HUD
				// button hides and the popup closes.
				percent = Server.Set("payment", "percent", 0);
				Assert.True(EngineLoop.RunUntil(() => toggler.offerCountdown.text == "00m 00s", 5));
				Assert.True(EngineLoop.RunUntil(() => !toggler.offerButton.gameObject.activeSelf, 6));
				Assert.False(popup.gameObject.activeSelf);
				Assert.Empty(errors);
			}
			finally
			{
				Server.Set("payment", "dtEnd", end);
				if (percent != null)
					Server.Set("payment", "percent", percent);
			}
		}
	}
}
