/*
 * Shows a time-limited shop item and the remaining time of its current purchase. Init fills the
 * fixed labels and calls UpdateState, which looks up the end time in the user's duration items. If
 * an end time is found, UpdateState shows the remaining time and registers a one-second timer
 * whose OnSecondTick callback refreshes the label. Each UpdateState first drops the previous
 * timer, so repeated calls keep at most one.
 */
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

public class ShopItemDuration : MonoBehaviour
{
	public Image icon;
	public Text endDuration;
	public Text itemName;
	public Text description;
	public Text duration;
	public Text price;
	public GameObject priceContainer;
	public Button button;

	private DurationItemModel _item;
	private TimerController.Timer _timer;

	public void Init(DurationItemModel item)
	{
		_item = item;

		icon.sprite = item.icon;
		itemName.text = item.name;
		description.text = item.description;
		price.text = item.price.ToString();
		duration.text = Utilities.FormatTime(item.duration);

		UpdateState();
	}

	public void OnClick()
	{
		Sound.BUTTON.Play();

		// Unlike the premium item, clicking is allowed even while a duration is running.
		Dialog.ConfirmBuy<DefaultResult>(
			_item.price,
			new BuyDurationItem(_item.type),
			Models.i18n.Get("shop.confirm.title"),
			Models.i18n.Get("shop.item.confirm.text", "price", _item.price.ToString("N0"))
			);
	}

	public void UpdateState()
	{
		if (_timer != null)
		{
			TimerController.DeregisterTimer(_timer);
			_timer = null;
		}

		if (Models.user.durationItems.TryGetValue(_item.type, out var end))
		{
			// Remaining time is the end minus server time, e.g. end 1000 and ServerNow 940 formats
			// 60.
			endDuration.text = Utilities.FormatTime(end - App.ServerNow);
			endDuration.SetActive(true);
			_timer = TimerController.RegisterTimer(end, OnSecondTick, TimerController.Timer.TickInterval.Second);
		}
		else
		{
			endDuration.SetActive(false);
		}
	}

	private void OnSecondTick(double remaining)
	{
		endDuration.text = Utilities.FormatTime(remaining);
	}

	private void OnDestroy()
	{
		// Deregisters the timer so its callback no longer writes to this destroyed label.
		TimerController.DeregisterTimer(_timer);
	}
}
