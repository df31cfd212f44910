/*
 * Builds the premium-item shop page. Awake creates one ShopItemDefault per configured premium item
 * and updates the scrollable width, and while the page is enabled each User change reruns every
 * tile's UpdateState.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

public class ShopPageItems : MonoBehaviour
{
	public ShopItemDefault itemPrefab;
	public LayoutGroup itemContainer;

	private List<ShopItemDefault> _shopItems;

	void Awake()
	{
		// Capacity matches the item count, since every configured item gets a tile.
		_shopItems = new List<ShopItemDefault>(Models.con.premiumItems.Count);
		foreach (PremiumItem e in Models.con.premiumItems.Values)
		{
			var item = itemContainer.AddInstance(itemPrefab);
			item.Init(new PremiumItemModel(e));
			_shopItems.Add(item);
		}
		itemContainer.UpdateScrollableWidth(_shopItems);
	}

	private void OnEnable ()
	{
		ChangeEventSource<User>.Changed += OnUserChanged;
	}

	private void OnDisable ()
	{
		ChangeEventSource<User>.Changed -= OnUserChanged;
	}

	private void OnUserChanged (object sender, ChangedArgs<User> args)
	{
		foreach (var shopItem in _shopItems)
		{
			shopItem.UpdateState();
		}
	}
}
