/*
 * Switches the group war map region between a single tinted region and its per-sector view,
 * colouring each sector from the group war model. ShowSectors refreshes the sectors before hiding
 * the region; HideSectors restores the region and hides every sector.
 */
using UnityEngine;
using System;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.map {
 
	public class GroupWarRegionController : MonoBehaviour {
		
		public Region region;
		public GroupWarSectorController[] sectors;
		
		
		private void Awake() {
			this.region.SetColor(MapColors.groupWarRegion);
		}
		
		
		public void ShowSectors() {
			this.UpdateSectors();
			this.region.SetActive(false);
		}
		
		public void UpdateSectors() {
			
			if(!Models.user.hasGroup || Models.group.groupWar == null) {
				Debug.LogWarning("UpdateSectors() - hasGroup = " + Models.user.hasGroup + ", groupWar = " + Models.group.groupWar);
				return;
			}
			
			// Pairs sectors[i] with groupWar.sectors[i] by position, so the controllers must be
			// ordered like the model's sectors and the model needs at least as many entries.
			for(var i=0; i<this.sectors.Length; i++) {
				
				var sectorController = this.sectors[i];
				var sector = Models.group.groupWar.sectors[i];

				sectorController.SetActive(true);
				
				var owner = sector.owner as IUserProfile;
				// The order of the checks sets precedence: a sector with dtBattleEnd set shows as
				// battled whoever owns it.
				if(sector.dtBattleEnd != null) {
					sectorController.SetColor(MapColors.battledSector);
				} else if(owner == null) {
					// is free
					sectorController.SetColor(MapColors.freeSector);
				} else if(owner.IsMyUser()) {
					sectorController.SetColor(MapColors.conqueredByMe);
				} else if(owner.group.groupID == Models.group.groupID) {
					sectorController.SetColor(MapColors.conqueredByGroup);
				} else {
					sectorController.SetColor(MapColors.conqueredByOpponent);
				}
				
				sectorController.SetState(sector.state);
			}
		}
		
		public int GetSectorIndex(Transform tx) {
			// Returns -1 when tx belongs to no sector.
			return Array.FindIndex(this.sectors, sector => sector.transform == tx);
		}
		
		public void HideSectors() {
			this.region.SetActive(true);
			foreach(GroupWarSectorController sectorController in this.sectors) {
				sectorController.SetActive(false);
			}
		}
		
	}

}
