/*
 * Builds the coin shop page from the store's products and shows or hides offers as payment data
 * changes. Once the products arrive, Awake creates one ShopItemCoins per product except "starter"
 * and then initializes the starter tile. While the page is enabled, each payment change shows the
 * starter tile only when the current offer is a starter offer, and hides any coin tile that gives
 * way to it.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using merc.core.payment;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
  public class ShopPageCoins : MonoBehaviour
  {
    public ShopItemCoins itemPrefab;
    public LayoutGroup itemContainer;
    public ShopItemStarter starterPackItem;

    private List<ShopItemCoins> _shopItems = new List<ShopItemCoins>();

    private void Awake()
    {
      scene.GameController.instance.payment.GetProducts().Done(allPurchasableItems =>
      {
        _shopItems = new List<ShopItemCoins>(allPurchasableItems.Length);

        foreach (var e in allPurchasableItems
          .Where(x => x.GetProductID() != "starter"))
        {
          var item = itemContainer.AddInstance(itemPrefab);
          item.SetData(e);

          _shopItems.Add(item);
        }

        starterPackItem.Init();
      });
    }

    private void OnEnable()
    {
      ChangeEventSource<drataVio.models.Payment>.Changed += OnPaymentChanged;
    }

    private void OnDisable()
    {
      ChangeEventSource<drataVio.models.Payment>.Changed -= OnPaymentChanged;
    }

    /// <summary>
    /// _shopItems stays empty until the store products arrive, so a payment change before that only
    /// shows or hides the starter tile.
    /// </summary>
    private void OnPaymentChanged(object sender, ChangedArgs<drataVio.models.Payment> args)
    {
      var hasStarterPack = args.Now.offer.IsStarter();
      starterPackItem.SetActive(hasStarterPack);

      foreach (var item in _shopItems)
      {
        // A tile is hidden only when both conditions hold, e.g. the coin_s pack while a starter
        // offer runs.
        item.SetActive(!(hasStarterPack && item.HideWithStarterPack()));
      }
    }
  }
}
