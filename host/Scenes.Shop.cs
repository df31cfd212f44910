// The Game scene's shop: its tabs and pages (premium, duration, unit bonus and unit skin items, coins), the
// HUD's buttons that open it, the payment offer and its popup, and the clips of the shop, the build panel and
// the dialog whose end events hide them.
using System;
using prefabs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		static partial void ShopPages() {
			var shop = overlay.shop;
			ShopAnimations(shop);
			ShopAnimations(overlay.build);
			Click(Add<Button>(shop.gameObject, "Close"), shop.Hide);

			// ---- The pages, each with its tab and a HUD button that opens it; each item's button runs its OnClick.
			ShopPage<ShopPageItems>("shop_items", p => {
				p.itemContainer = Add<GridLayoutGroup>(p.gameObject, "Items");
				p.itemPrefab = Item<ShopItemDefault>(i => i.button, i => i.OnClick);
			});
			ShopPage<ShopPageDurationItems>("shop_duration", p => {
				p.itemContainer = Add<GridLayoutGroup>(p.gameObject, "Items");
				p.itemPrefab = Item<ShopItemDuration>(i => i.button, i => i.OnClick);
			});
			ShopPage<ShopPageUnitBonusItems>("shop_unitBonus", p => {
				p.itemContainer = Add<GridLayoutGroup>(p.gameObject, "Items");
				p.itemPrefab = Item<ShopItemUnitBonus>(i => i.button, i => i.OnClick);
			});
			ShopPage<ShopPageUnitSkins>("shop_unitSkins", p => {
				p.itemContainer = Add<GridLayoutGroup>(p.gameObject, "Items");
				p.itemPrefab = Item<ShopItemUnitSkin>(i => i.button, i => i.OnClick);
			});
			// The in-app coins: a tile is a button itself. ("shop_coins", OverlayController.ShowCoinShop's tag, has no page.)
			var coins = ShopPage<ShopPageCoins>("shop_store", p => {
				p.itemContainer = Add<GridLayoutGroup>(p.gameObject, "Items");
				p.itemPrefab = Item<ShopItemCoins>(i => ButtonOn(i), i => i.OnClick);
			});
			Click(ButtonOn(coins.starterPackItem), coins.starterPackItem.OnClick);

			// ---- The payment offer in the main HUD, and its popup.
			var offer = Add<PaymentOfferToggler>(hud.main, "PaymentOffer");
			Click(offer.offerButton, offer.ShowPaymentPopup);
			var popup = overlay.paymentPopup;
			Click(Add<Button>(popup.gameObject, "Close"), () => popup.gameObject.SetActive(false));
		}

		/// <summary>A hidden shop page and its tab, tagged alike; a tap on the tab or on its HUD button shows the page.</summary>
		static T ShopPage<T>(string tag, Action<T> set) where T : Component {
			var o = overlay;
			Click(Add<Button>(o.shop.tabs.gameObject, tag, tag), () => o.ShowShop(tag));
			Click(Add<Button>(hud.main, "Shop " + tag), () => o.ShowShop(tag));
			return Add(o.shop.pages.gameObject, tag, tag, false, set);
		}

		/// <summary>An item prefab whose button runs the item's handler; copies keep that link, as in Unity.</summary>
		static T Item<T>(Func<T, Button> button, Func<T, UnityAction> onClick) where T : Component {
			var item = Prefab<T>(typeof(T).Name);
			Click(button(item), onClick(item));
			return item;
		}

		/// <summary>A button on the object itself, drawn by its own image.</summary>
		static Button ButtonOn(Component on) {
			var button = on.gameObject.AddComponent<Button>();
			Selectable(button);
			return button;
		}

		/// <summary>
		/// The shop's (or build panel's) animators: it fades in and out, its pages, tabs and borders slide; the
		/// fade's clips end by calling MaybeHide, so the shop hides once it has faded out.
		/// </summary>
		static void ShopAnimations(Shop shop) {
			States(shop.gameObject.AddComponent<Animator>(), "ShopFade", "MaybeHide");
			States(shop.pages.gameObject.AddComponent<Animator>(), "ShopSlide");
			States(shop.tabs.gameObject.AddComponent<Animator>(), "ShopTabsSlide");
			States(shop.borders.gameObject.AddComponent<Animator>(), "ShopBordersSlide");
		}

		/// <summary>A clip's In and Out states, each ending with the event, if any (also the dialog's).</summary>
		static void States(Animator animator, string clip, string endEvent = null) {
			animator.AddState(clip + "In", 0.25f, endEvent);
			animator.AddState(clip + "Out", 0.25f, endEvent);
		}
	}
}
