using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rich-text markup for UI texts. In the global namespace, so every caller sees it.
/// </summary>
public static class StringExtensions
{
	public static string Bold(this string text)
	{
		return "<b>" + text + "</b>";
	}

	public static string Italic(this string text)
	{
		return "<i>" + text + "</i>";
	}

	/// <summary>
	/// hex with its leading '#', e.g. "#C35F5F" or "#00AA3DFF".
	/// </summary>
	public static string Color(this string text, string hex)
	{
		return "<color=" + hex + ">" + text + "</color>";
	}
}

/// <summary>
/// Instantiating prefabs under a container. In the global namespace, so every caller sees it.
/// </summary>
public static class GameObjectExtensions
{
	public static T AddInstance<T>(this GameObject parent, T prefab) where T : Component
	{
		return Object.Instantiate(prefab, parent.transform, false);
	}

	public static T AddInstance<T>(this Component parent, T prefab) where T : Component
	{
		return parent.gameObject.AddInstance(prefab);
	}

	/// <summary>
	/// Returns the instance's T; active, when given, sets the instance's active state. The instance
	/// is made outside the container and then moved in, so it is awake under a hidden page too.
	/// </summary>
	public static T AddInstance<T>(this GameObject parent, GameObject prefab, bool? active = null) where T : Component
	{
		var instance = Object.Instantiate(prefab);
		instance.transform.SetParent(parent.transform, false);
		if (active.HasValue)
			instance.SetActive(active.Value);
		return instance.GetComponent<T>();
	}

	public static T AddInstance<T>(this Component parent, GameObject prefab, bool? active = null) where T : Component
	{
		return parent.gameObject.AddInstance<T>(prefab, active);
	}
}
