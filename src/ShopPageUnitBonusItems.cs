/*
 * Builds the unit bonus shop page and defines the model its tiles read. Awake skips the "default"
 * bonus, orders the rest by sort descending and creates one ShopItemUnitBonus for each. While the
 * page is enabled, every User change refreshes all tiles. UnitBonusModel wraps one configured
 * bonus and derives its state from the user's unitBonusItems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;

public class ShopPageUnitBonusItems : MonoBehaviour
{
  public ShopItemUnitBonus itemPrefab;
  public LayoutGroup itemContainer;

  List<ShopItemUnitBonus> _shopItems;

  void Awake()
  {
    _shopItems = new List<ShopItemUnitBonus>(Models.con.unitBonusItems.Count);
    // Higher sort values come first, e.g. sort 3 before sort 1.
    var unitBonuses = from ub in Models.con.unitBonusItems.Values where ub.type != "default" orderby ub.sort descending select ub;
    foreach (UnitBonusItem e in unitBonuses)
    {
      var item = itemContainer.AddInstance(itemPrefab);
      item.Init(new UnitBonusModel(e));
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

public class UnitBonusModel
{
  private readonly UnitBonusItem _itemData;

  public UnitBonusModel(UnitBonusItem conItem)
  {
    _itemData = conItem;
  }

  //key
  public string type => _itemData.type;

  public Sprite image => _itemData.image;

  public string description => Models.i18n.Get("shop_items_skins_description_" + _itemData.type);

  public int price => _itemData.coin;

  public Dictionary<string, double> effects => _itemData.effects;

  public UnitItemState state
  {
    get
    {
      // The dictionary maps a bonus type to whether it is active: a missing key gives NOT_BOUGHT,
      // false gives BOUGHT and true gives ACTIVE.
      var activeBonus = Models.user.unitBonusItems.TryGetValue(_itemData.type, out bool active);

      if (active)
        return UnitItemState.ACTIVE;

      if (activeBonus)
        return UnitItemState.BOUGHT;

      return UnitItemState.NOT_BOUGHT;
    }
  }
}
