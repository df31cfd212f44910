using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates pools; the row type comes from the prefab.
/// </summary>
public static class GOPool
{
	public static GOPool<T> Create<T>(T prefab) where T : Component
	{
		return new GOPool<T>(prefab);
	}
}

/// <summary>
/// Reuses the instances of one prefab across refreshes: Mark starts a refresh, AddTo hands out the
/// next instance (reused, else new) under the container, Trim destroys those not handed out since
/// Mark.
/// </summary>
public class GOPool<T> where T : Component
{
	private readonly T _prefab;
	private readonly List<T> _items = new List<T>();
	private int _used;

	public GOPool(T prefab)
	{
		_prefab = prefab;
	}

	public void Mark()
	{
		// Static pools outlive their rows when a scene is unloaded; destroyed rows are not reused.
		_items.RemoveAll(item => !item);
		_used = 0;
	}

	public T AddTo(GameObject container)
	{
		return AddTo(container.transform);
	}

	public T AddTo(Component container)
	{
		T item;
		if (_used < _items.Count)
		{
			item = _items[_used];
			item.transform.SetParent(container.transform, false);
			item.transform.SetAsLastSibling();
			item.gameObject.SetActive(true);
		}
		else
		{
			item = container.AddInstance(_prefab);
			_items.Add(item);
		}
		_used++;
		return item;
	}

	public void Trim()
	{
		for (int i = _used; i < _items.Count; i++)
			Object.Destroy(_items[i].gameObject);
		_items.RemoveRange(_used, _items.Count - _used);
	}
}
