/*
 * Presents one shop premium item: type, icon and coin price pass through from the wrapped
 * PremiumItem, and isActive is true while the user's premiumItems holds its type.
 */
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

public class PremiumItemModel {
    private readonly PremiumItem _itemData;

    public PremiumItemModel(PremiumItem conItem) {
        _itemData = conItem;
    }
    
    public string type { get { return _itemData.type; } }
    public Sprite icon { get { return _itemData.icon; } }
    /// <summary>
    /// Localised through the key prefix plus the type, read again on every access.
    /// </summary>
    public string name { get { return Models.i18n.Get("shop_items_premium_title_" + _itemData.type); } }
    public string description { get { return Models.i18n.Get("shop_items_premium_description_" + _itemData.type); } }
    public int price { get { return _itemData.coin; } }
    public bool isActive { get { return Models.user.premiumItems.ContainsKey(_itemData.type); } }

}
