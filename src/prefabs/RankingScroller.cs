/*
 * Binds a list of ranking profiles to an InfiniteScroll; each visible row is filled by letting the
 * profile Accept the row's ARankingEntry, which dispatches to the matching Visit overload. SetData
 * must come before item setup, which sizes the content as ItemScale times count.
 */
using UnityEngine;
using drataVio.models.profiles;

using System.Collections.Generic;

namespace prefabs {

	[RequireComponent(typeof(InfiniteScroll))]
	public class RankingScroller: MonoBehaviour, IInfiniteScrollSetup {
		List<IProfile> _data;
		
		public void SetData(List<IProfile> data) {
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
			size.y = scroller.ItemScale * _data.Count;
			rect.sizeDelta = size;
		}
		
		public void OnUpdateItem(int index, GameObject obj) {
			// Indices outside the list hide the row.
			if (index < 0 || index >= _data.Count){
				obj.SetActive(false);
			} else {
				obj.SetActive(true);
				_data[index].Accept(obj.GetComponent<ARankingEntry>());
			}
		}

	}

}
