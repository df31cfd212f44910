/*
 * Builds the unit skin shop page and defines the model its tiles read. Awake creates one
 * ShopItemUnitSkin per configured skin, highest sort first, and every User change while the page
 * is enabled reruns each tile's UpdateState. UnitSkinModel exposes the skin's type, localized
 * description, coin price and image, and derives its state from the user's unitSkins.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

public class ShopPageUnitSkins : MonoBehaviour
{
  public ShopItemUnitSkin itemPrefab;
  public LayoutGroup itemContainer;

  private List<ShopItemUnitSkin> _unitSkins;
  void Awake()
  {
    _unitSkins = new List<ShopItemUnitSkin>(Models.con.unitSkins.Count);
    var unitSkins = from ub in Models.con.unitSkins.Values orderby ub.sort descending select ub;
    foreach (UnitSkin e in unitSkins)
    {
      var item = itemContainer.AddInstance(itemPrefab);
      item.Init(new UnitSkinModel(e));
      _unitSkins.Add(item);
    }
    itemContainer.UpdateScrollableWidth(_unitSkins);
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
    foreach (var skin in _unitSkins)
    {
      skin.UpdateState();
    }
  }
}

public class UnitSkinModel
{
  private UnitSkin _skin;

  public UnitSkinModel(UnitSkin skin)
  {
    _skin = skin;
  }

  //key
  public string type { get { return _skin.type; } private set { } }

  /// <summary>
  /// The localization key is the fixed prefix plus the skin type.
  /// </summary>
  public string description { get { return Models.i18n.Get("shop_items_skins_description_" + _skin.type); } private set { } }

  public int price { get { return _skin.coin; } private set { } }

  public Sprite image { get { return _skin.image; } private set { } }
  
  public UnitItemState state {
    get {
      // A skin the user lacks gives NOT_BOUGHT; a present entry gives ACTIVE when its flag is true
      // and BOUGHT otherwise.
      var activeSkin = Models.user.unitSkins.TryGetValue(_skin.type, out bool active);
      
      if (active)
        return UnitItemState.ACTIVE;
      
      if (activeSkin)
        return UnitItemState.BOUGHT;
      
      return UnitItemState.NOT_BOUGHT;
    }
  }
}
