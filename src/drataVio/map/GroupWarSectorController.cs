using UnityEngine;
using UnityEngine.UI;
using drataVio.core;

namespace drataVio.map {
	
	public class GroupWarSectorController : Sector {
		
		public RectTransform sectorNumberTransform;
		public Text sectorStateText;
		
		/// <summary>
		/// 100 means complete: only the number is shown, at full height; any other value also shows
		/// a percentage line under a shorter number.
		/// </summary>
		public void SetState(int state) {
			if(state == 100) {
				// main number only, 100 pixel high
				this.sectorNumberTransform.sizeDelta = new Vector2(0, 100);
				
				// state is invisible
				this.sectorStateText.SetActive(false);
			} else {
				// main number with state, 70 pixel high
				this.sectorNumberTransform.sizeDelta = new Vector2(0, 70);
				this.sectorStateText.text = state + "%";
				
				// state is visible
				this.sectorStateText.SetActive(true);
			}
		}
	}
}
