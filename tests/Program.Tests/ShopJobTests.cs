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
		static GameObject _holder;

		/// <summary>
		/// The host's Game scene plus the shop's pages (each page and its tab tagged alike, items
		/// from prefabs), the duration-expired feedback and the HUD's offer toggler.
		/// </summary>
		static void BuildGame()
		{
			Host.Scenes.BuildGame();
			var overlay = UiController.overlay;
			_holder = Scenes.Child(overlay.gameObject, "Prefabs");
			overlay.feedback.durationItemExpiredFeedbackPrefab = Host.Scenes.Add<DurationItemExpiredFeedback>(_holder, "DurationItemExpired");
			var items = Page<ShopPageItems>("shop_items");
			items.itemPrefab = Host.Scenes.Add<ShopItemDefault>(_holder, "Item");
			items.itemContainer = Grid(items);
			var duration = Page<ShopPageDurationItems>("shop_duration");
			duration.itemPrefab = Host.Scenes.Add<ShopItemDuration>(_holder, "Item");
			duration.itemContainer = Grid(duration);
			var bonus = Page<ShopPageUnitBonusItems>("shop_unitBonus");
			bonus.itemPrefab = Host.Scenes.Add<ShopItemUnitBonus>(_holder, "Item");
			bonus.itemContainer = Grid(bonus);
			var skins = Page<ShopPageUnitSkins>("shop_unitSkins");
			skins.itemPrefab = Host.Scenes.Add<ShopItemUnitSkin>(_holder, "Item");
			skins.itemContainer = Grid(skins);
			var coins = Page<ShopPageCoins>("shop_store");
			coins.itemPrefab = Host.Scenes.Add<ShopItemCoins>(_holder, "Item");
			coins.itemContainer = Grid(coins);
			Host.Scenes.Add<PaymentOfferToggler>(UiController.headUpDisplay.gameObject, "Offer");
		}

		static T Page<T>(string tag) where T : Component
		{
			var shop = UiController.overlay.shop;
			var page = Host.Scenes.Add<T>(_holder, tag);
			page.gameObject.tag = tag;
			page.gameObject.SetActive(false);
			page.transform.SetParent(shop.pages, false);
			Host.Scenes.Add<Button>(shop.tabs.gameObject, tag).gameObject.tag = tag;
			return page;
		}

		static GridLayoutGroup Grid(Component page)
		{
			return Host.Scenes.Add<GridLayoutGroup>(page.gameObject, "Items");
		}

		static T Tile<T>(string tag, Func<T, bool> which = null) where T : Component
		{
			var page = UiController.overlay.shop.pages.Cast<Transform>().First(p => p.CompareTag(tag));
			return page.GetComponentsInChildren<T>().First(which ?? (t => true));
		}

		/// <summary>Runs the game with the shop; collects the errors logged meanwhile.</summary>
		static List<string> Start()
		{
			Scenes.StartApp(BuildGame);
			EngineLoop.RunFrames(3);
			var errors = new List<string>();
			Debug.logged += (type, text) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(text); };
			return errors;
		}

		/// <summary>Sets a field of the server's user, newer than the client's, and returns the old value.</summary>
		static JsonNode SetUser(string field, string json)
		{
			var user = Server.Model("user");
			var old = user[field];
			user[field] = JsonNode.Parse(json);
			user["version"] = (int)user["version"] + 1;
			Server.Set("models", "user", user);
			return old;
		}

		static int Sent(string action)
		{
			return Server.Requests().Count(r => r.action == action);
		}

		/// <summary>The confirmation dialog's yes, then frames until the action is sent and the page shows its reply.</summary>
		static void Confirm(string action, Func<bool> shows = null)
		{
			int before = Sent(action);
			var dialog = UiController.overlay.dialog;
			Assert.True(dialog.gameObject.activeSelf);
			dialog.btn1.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => Sent(action) > before && (shows == null || shows()), 5));
		}

		[Fact]
		public void CoinShopOpensThePay3AddressAndListsTheStoresProductsWhosePurchaseStaysUnpaid()
		{
			var errors = Start();
			var overlay = UiController.overlay;
			overlay.ShowCoinShop();
			Assert.True(EngineLoop.RunUntil(() => Application.openedUrls.Contains("http://127.0.0.1/pay3"), 5));

			overlay.ShowShop("shop_store");
			EngineLoop.RunFrames(2);
			Assert.True(overlay.shop.IsActive());
			var tiles = overlay.shop.GetComponentsInChildren<ShopItemCoins>();
			Assert.Equal(new[] { "coin_s", "coin_m", "coin_l", "coin_xl", "coin_xxl" }, tiles.Select(t => t._product.GetProductID()));
			Assert.Equal("#starter", overlay.shop.GetComponentInChildren<ShopPageCoins>().starterPackItem._txtName.text);

			int coins = Models.user.coin;
			tiles[0].OnClick();
			EngineLoop.RunFrames(10);
			Assert.Equal(0, Sent("payApplePayment"));
			Assert.Equal(coins, Models.user.coin);
			Assert.Contains(errors, e => e.Contains("couldn't purchase coin_s"));

			UnityPurchasing.TestPurchasesPaid = true;
			try
			{
				tiles[0].OnClick();
				Assert.True(EngineLoop.RunUntil(() => Sent("payApplePayment") == 1, 5));
			}
			finally
			{
				UnityPurchasing.TestPurchasesPaid = false;
			}
			Assert.StartsWith("test-receipt-coin_s", Server.Requests().Last(r => r.action == "payApplePayment").fields["receipt"]);
		}

		[Fact]
		public void PremiumItemConfirmsBuysAndShowsActive()
		{
			var errors = Start();
			UiController.overlay.ShowShop("shop_items");
			var tile = Tile<ShopItemDefault>("shop_items");
			Assert.True(tile.priceContainer.activeSelf);
			var old = SetUser("premiumItems", "{\"jobExtra\": true}");
			try
			{
				tile.OnClick();
				Assert.Equal("Buy it for 50 coins?", UiController.overlay.dialog.message.text);
				Confirm("buyPremiumItem", () => tile.txtActive.gameObject.activeSelf);
				Assert.Equal("jobExtra", Server.Requests().Last().fields["type"]);
				Assert.True(tile.txtActive.gameObject.activeSelf);
				Assert.False(tile.priceContainer.activeSelf);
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
			UiController.overlay.ShowShop("shop_duration");
			var tile = Tile<ShopItemDuration>("shop_duration");
			Assert.False(tile.endDuration.gameObject.activeSelf);
			var end = DateTime.UtcNow.AddSeconds(2).ToString("o");
			var old = SetUser("durationItems", "{\"production\": \"" + end + "\"}");
			try
			{
				tile.OnClick();
				Confirm("buyDurationItem", () => tile.endDuration.gameObject.activeSelf);
				Assert.Matches("00m 0[12]s", tile.endDuration.text);
				Assert.True(EngineLoop.RunUntil(() => tile.endDuration.text == "00m 00s", 5));

				Server.AddEvent("{\"$type\": \"durationItemExpiredEvent\", \"type\": \"production\", \"dtEnd\": \"" + end + "\"}");
				tile.OnClick();
				Confirm("buyDurationItem", () => UiController.overlay.feedback.GetComponentInChildren<DurationItemExpiredFeedback>(true));
				var shown = UiController.overlay.feedback.showContainer;
				DurationItemExpiredFeedback feedback;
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
			UiController.overlay.ShowShop("shop_unitBonus");
			var power = Tile<ShopItemUnitBonus>("shop_unitBonus", t => t.activate.gameObject.activeSelf);
			var health = Tile<ShopItemUnitBonus>("shop_unitBonus", t => t.buy.gameObject.activeSelf);
			Assert.Equal("+10%", power.powerValue.text.Replace(" ", ""));
			power.OnClick();
			Assert.True(EngineLoop.RunUntil(() => Sent("activateUnitBonus") == 1, 5));
			health.OnClick();
			Confirm("buyUnitBonusItem");
			Assert.Equal("health", Server.Requests().Last().fields["type"]);

			UiController.overlay.ShowShop("shop_unitSkins");
			Tile<ShopItemUnitSkin>("shop_unitSkins", t => t.activate.gameObject.activeSelf).OnClick();
			Assert.True(EngineLoop.RunUntil(() => Sent("activateUnitSkin") == 1, 5));
			Assert.Equal("beta", Server.Requests().Last().fields["type"]);
			Tile<ShopItemUnitSkin>("shop_unitSkins", t => t.buyCaption.text == "60").OnClick();
			Confirm("buyUnitSkin");
			Assert.Equal("gamma", Server.Requests().Last().fields["type"]);
			Assert.Empty(errors);
		}

		[Fact]
		public void TooFewCoinsOpenTheCoinShopInsteadOfSending()
		{
			var errors = Start();
			int before = Server.Requests().Count;
			UiController.overlay.ShowShop("shop_unitSkins");
			Tile<ShopItemUnitSkin>("shop_unitSkins", t => t.buyCaption.text == "400").OnClick();
			Assert.True(EngineLoop.RunUntil(() => Sent("getPay3Url") > 0 && Application.openedUrls.Count > 0, 5));
			Assert.DoesNotContain(Server.Requests().Skip(before), r => r.action == "buyUnitSkin");
			Assert.False(UiController.overlay.dialog.gameObject.activeSelf);
			Assert.Empty(errors);
		}

		[Fact]
		public void PaymentOfferCountsDownInTheHudAndPopupAndTheNextRefreshEndsIt()
		{
			var errors = Start();
			var toggler = UiController.headUpDisplay.GetComponentInChildren<PaymentOfferToggler>();
			var end = Server.Set("payment", "dtEnd", DateTime.UtcNow.AddSeconds(2));
			JsonNode percent = null;
			try
			{
				Payment.Refresh();
				Assert.True(EngineLoop.RunUntil(() => Models.payment.offer.dtEnd < DateTime.UtcNow.AddMinutes(1), 5));
				Assert.True(toggler.offerButton.gameObject.activeSelf);
				Assert.Matches("00m 0[12]s", toggler.offerCountdown.text);
				toggler.ShowPaymentPopup();
				var popup = UiController.overlay.paymentPopup;
				Assert.True(popup.gameObject.activeSelf);
				Assert.Matches("^20 ?% more coins$", popup.percent.text);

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
