/*
 * Represents one map region: its colored region mesh and the sector meshes shown when the region
 * is opened. MapController sets its display mode, switches between the region mesh and the
 * sectors, and maps tapped colliders to sector indices.
 */
using System.Linq;
using drataVio.models;
using scene;
using UnityEngine;
using System;
using drataVio.core;


namespace drataVio.map {
   public class RegionController : MonoBehaviour {
      public int regionID;
      public Region region;
      public Sector[] sectors;

      public CameraState GetCenter () {
         // Reads entry regionID - 1, so region 1 uses the first camera view.
         return MapCameraController.VIEW_MAP_SECTORS[regionID - 1];
      }

      /// <summary>
      /// An outpost counts as unlocked once the user's iteration has passed its regionID.
      /// </summary>
      public bool isUnlockedOutpost { get { return Models.user.iteration > regionID && isOutpost; } }
      public bool isOutpost { get { return Models.con.outposts.ContainsKey(regionID); } }
      /// <summary>
      /// Tag for the outpost window: the ware type of the first transport from this outpost gives
      /// "outpost.&lt;ware&gt;"; otherwise the result is plain "outpost".
      /// </summary>
      public string getOutpostTag () {
         if (!isUnlockedOutpost) {
            return "outpost";
         }

         var tag = Models.map.transports.Values
            .Where(v => v.outpostID == regionID)
            .Select(v => v.wareType)
            .FirstOrDefault();

         if (String.IsNullOrEmpty(tag))
            return "outpost";
         return "outpost." + tag;
      }

      public void SetDisplayMode (RegionDisplayMode mode) {
         switch (mode) {
            case RegionDisplayMode.CONQUERED:
               region.SetColor(MapColors.conqueredRegion);
               break;

            case RegionDisplayMode.CONQUERED_OUTPOST:
               region.SetColor(MapColors.conqueredOutpostRegion);
               break;

            case RegionDisplayMode.OUTPOST:
               region.SetColor(MapColors.outpostRegion);
               break;

            case RegionDisplayMode.CURRENT:
               region.SetColor(MapColors.currentRegion);
               break;

            default:
               region.SetColor(MapColors.defaultRegion);
               break;
         }
      }

      public void ShowSectors () {
         UpdateSectors();
         region.SetActive(false);
      }

      public void UpdateSectors () {
         for (int i = 0; i < sectors.Length; i++) {
            var sector = sectors[i];
            // Sector i is colored from Models.map.sectors[i], and an active battle takes
            // precedence over liberated.
            var mapSector = Models.map.sectors[i];

            sector.SetActive(true);

            if (mapSector.IsBattleActive()) {
               sector.SetColor(MapColors.battledSector);
            } else if (mapSector.isLiberated) {
               sector.SetColor(MapColors.conqueredSector);
            } else {
               sector.SetColor(MapColors.freeSector);
            }
         }
      }

      /// <summary>
      /// Returns -1 when tx is not one of this region's sectors.
      /// </summary>
      public int GetSectorIndex (Transform tx) {
         return Array.FindIndex(sectors, sector => sector.transform == tx);
      }

      public void HideSectors () {
         region.SetActive(true);
         foreach (var sector in sectors) {
            sector.SetActive(false);
         }
      }
   }
}
