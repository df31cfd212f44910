/*
 * Builds the duration-item shop page and keeps its tiles current. Awake creates one
 * ShopItemDuration per configured duration item and updates the scrollable width. While the page
 * is enabled, every User change makes each tile rerun UpdateState, which also restarts its
 * countdown timer.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

public class ShopPageDurationItems : MonoBehaviour
{
  public ShopItemDuration itemPrefab;
  public LayoutGroup itemContainer;

  private List<ShopItemDuration> _shopItems;

  private void Awake()
  {
    _shopItems = new List<ShopItemDuration>(Models.con.durationItems.Count);
    foreach (DurationItem e in Models.con.durationItems.Values)
    {
      var item = itemContainer.AddInstance(itemPrefab);
      item.Init(new DurationItemModel(e));
      _shopItems.Add(item);
    }
    itemContainer.UpdateScrollableWidth(_shopItems);
  }

  private void OnEnable()
  {
    ChangeEventSource<User>.Changed += OnUserChanged;
  }

  private void OnDisable()
  {
    // Unsubscribing on disable stops a hidden page from reacting to user changes.
    ChangeEventSource<User>.Changed -= OnUserChanged;
  }

  private void OnUserChanged(object sender, ChangedArgs<User> args)
  {
    foreach (var shopItem in _shopItems)
    {
      shopItem.UpdateState();
    }
  }
}
