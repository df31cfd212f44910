/*
 * Paints the linked region with the fixed user-region color once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace drataVio.map {
   public class UserRegionController : MonoBehaviour {
      public Region region;

      void Awake () {
         region.SetColor(MapColors.userRegion);
      }
   }
}
