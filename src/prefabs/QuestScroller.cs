/*
 * Feeds quest data into an InfiniteScroll: SetData must run before the scroll sets up its items,
 * since OnPostSetupItems sizes the content from the list and OnUpdateItem fills reused rows by
 * index.
 */
using UnityEngine;
using drataVio.models;

using System.Collections.Generic;

namespace prefabs {

	[RequireComponent(typeof(InfiniteScroll))]
	public class QuestScroller: MonoBehaviour, IInfiniteScrollSetup {
		List<User.UserQuest> _data;
		
		public void SetData(List<User.UserQuest> data) {
			_data = data;
		}

		public void ToFirst() {
			this.GetComponent<InfiniteScroll>().Restart(Vector2.up);
		}

		public void OnPostSetupItems() {
			InfiniteScroll scroller = GetComponent<InfiniteScroll>();
			scroller.onUpdateItem.AddListener(OnUpdateItem);

			transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;
			
			RectTransform rect = GetComponent<RectTransform>();
			Vector2 size = rect.sizeDelta;
			// Content height is item size times count, for example 120 × 5 = 600.
			size.y = scroller.ItemScale * _data.Count;
			rect.sizeDelta = size;
		}
		
		public void OnUpdateItem(int index, GameObject obj) {
			// Indices outside the list hide the row.
			if (index < 0 || index >= _data.Count){
				obj.SetActive(false);
			} else {
				obj.SetActive(true);
				obj.GetComponent<QuestEntity>().SetData(_data[index]);
			}
		}

	}

}
