/*
 * Shows one premium shop item and offers it for purchase. Init fills the labels from the model and
 * then calls UpdateState; OnClick does nothing for an active item and otherwise asks for
 * confirmation with a BuyPremiumItem action.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

public class ShopItemDefault : MonoBehaviour
{
	public Image icon;
	public Text itemName;
	public Text description;
	public Text price;
	public GameObject priceContainer;
	public Text txtActive;
	public Button button;

	private PremiumItemModel _item;

	public void Init(PremiumItemModel item)
	{
		_item = item;

		icon.sprite = item.icon;
		itemName.text = item.name;
		description.text = item.description;
		price.text = item.price.ToString();

		UpdateState();
	}

	public void OnClick()
	{
		if (_item.isActive)
			return;
		
		Sound.BUTTON.Play();

		Dialog.ConfirmBuy<DefaultResult>(
			_item.price,
			new BuyPremiumItem(_item.type),
			Models.i18n.Get("shop.confirm.title"),
			Models.i18n.Get("shop.item.confirm.text", "price", _item.price.ToString("N0"))
			);
	}

	public void UpdateState()
	{
		var isActive = _item.isActive;
		// Price and active label are mutually exclusive: an active item shows only the label.
		priceContainer.SetActive(!isActive);
		txtActive.SetActive(isActive);
	}
}
