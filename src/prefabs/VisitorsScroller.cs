/*
 * Feeds a list of visitor entries into the InfiniteScroll on the same object. OnPostSetupItems
 * hooks OnUpdateItem to the scroll's update event so reused row objects get filled.
 */
using UnityEngine;
using System.Collections.Generic;
using drataVio.core.actions;
using static drataVio.models.Constants;
using UnityEngine.UI;

namespace prefabs {
	[RequireComponent(typeof(InfiniteScroll))]
	public class VisitorsScroller : MonoBehaviour, IInfiniteScrollSetup {
		protected TownDecoration _decoration;
		protected List<GetVisitors.VisitorEntry> _data;

		public void SetData(TownDecoration decoration, List<GetVisitors.VisitorEntry> data) {
			_decoration = decoration;
			_data = data;
		}

		public void Refresh() {
			var position = transform.parent.GetComponent<ScrollRect>().normalizedPosition;
			// Restarting at the parent ScrollRect's current normalized position keeps the view
			// where it was.
			this.GetComponent<InfiniteScroll>().Restart(position);
		}

		public void OnPostSetupItems() {
			InfiniteScroll infiniteScroll = GetComponent<InfiniteScroll>();
			infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

			transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
			var sizeDelta = this.GetComponent<RectTransform>().sizeDelta;
			// Content height is item size times entry count; for example, 12 entries at 100 give
			// 1200.
			sizeDelta.y = infiniteScroll.ItemScale * _data.Count;
			this.GetComponent<RectTransform>().sizeDelta = sizeDelta;
		}

		public void OnUpdateItem(int index, GameObject obj) {
			// An index outside the data hides the row instead of filling it.
			if (index < 0 || index >= _data.Count) {
				obj.SetActive(false);
				return;
			}

			obj.SetActive(true);
			obj.GetComponent<VisitorEntry>().SetData(_decoration, _data[index]);
		}
	}
}
