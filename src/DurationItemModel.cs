/*
 * Presents one shop duration item: type, icon, price and duration pass straight through from the
 * wrapped DurationItem, and isActive checks the current user's active duration items.
 */
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

public class DurationItemModel {
    private readonly DurationItem _itemData;

    public DurationItemModel(DurationItem conItem) {
        _itemData = conItem;
    }
    
    public string type { get { return _itemData.type; } }
    public Sprite icon { get { return _itemData.icon; } }
    /// <summary>
    /// The key is the fixed prefix plus the item type, so a type T reads
    /// shop_items_duration_title_T; it is looked up again on every read.
    /// </summary>
    public string name { get { return Models.i18n.Get("shop_items_duration_title_" + _itemData.type); } }
    public string description { get { return Models.i18n.Get("shop_items_duration_description_" + _itemData.type); } }
    public int price { get { return _itemData.coin; } }
    public int duration { get { return _itemData.duration; } }
    public bool isActive {  get { return Models.user.durationItems.ContainsKey(_itemData.type); } }

}
