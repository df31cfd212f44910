using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Sits on a ScrollRect's content and recycles a fixed number of rows, copies of itemBase, one
/// ItemScale apart: onUpdateItem fills each row with the index it stands at. The setups on this
/// object (IInfiniteScrollSetup) add their row listener and size the content in OnPostSetupItems.
/// </summary>
public class InfiniteScroll : MonoBehaviour
{
	[System.Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> { }

	public RectTransform itemBase;
	public int instantiateItemCount = 9;
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	private readonly List<RectTransform> _items = new List<RectTransform>();
	private ScrollRect _scrollRect;
	private int _firstIndex;

	public float ItemScale
	{
		get { return itemBase.sizeDelta.y; }
	}

	/// <summary>
	/// Builds the rows on the first call, runs the setups again (their data may have changed),
	/// scrolls to normalizedPosition (Vector2.up is the top) and fills the visible rows.
	/// </summary>
	public void Restart(Vector2 normalizedPosition)
	{
		if (_items.Count == 0)
		{
			_scrollRect = transform.parent.GetComponent<ScrollRect>();
			itemBase.gameObject.SetActive(false);
			for (int i = 0; i < instantiateItemCount; i++)
			{
				var item = Instantiate(itemBase, transform, false);
				item.name = i.ToString();
				item.gameObject.SetActive(true);
				_items.Add(item);
			}
		}

		// Every setup adds its listener again, so the old ones go first.
		onUpdateItem.RemoveAllListeners();
		foreach (var setup in GetComponents<IInfiniteScrollSetup>())
			setup.OnPostSetupItems();

		_scrollRect.normalizedPosition = normalizedPosition;
		UpdateItems(true);
	}

	void Update()
	{
		if (_items.Count > 0)
			UpdateItems(false);
	}

	/// <summary>
	/// The first visible index follows from the scroll position: the content hidden above the
	/// viewport divided by ItemScale.
	/// </summary>
	private void UpdateItems(bool force)
	{
		float viewport = ((RectTransform)_scrollRect.transform).rect.height;
		float hidden = Mathf.Max(0f, ((RectTransform)transform).sizeDelta.y - viewport);
		int first = Mathf.Max(0, Mathf.FloorToInt((1f - _scrollRect.normalizedPosition.y) * hidden / ItemScale));
		if (!force && first == _firstIndex)
			return;

		_firstIndex = first;
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].anchoredPosition = new Vector2(0f, -ItemScale * (first + i));
			onUpdateItem.Invoke(first + i, _items[i].gameObject);
		}
	}
}
