/*
 * Callbacks a scrolling list calls once after setting up its items, then once for each item index.
 */
using UnityEngine;
using UnityEngine.UI;

#region Interface

	public interface IInfiniteScrollSetup
	{
		void OnPostSetupItems ();
		void OnUpdateItem (int index, GameObject obj);
	}

#endregion
