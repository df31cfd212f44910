/*
 * Spins the visit icon at the same rate as the wares icons and forwards a click to its
 * decoration's visit handler.
 */
using static drataVio.models.Wares;
using UnityEngine;

namespace drataVio.town
{
    public class VisitIcon : MonoBehaviour
    {
        public MeshFilter rotator;
        public DecorationController decorationController;

        void Update()
        {
            // 90 times 0.9 gives 81 degrees per second about the local z axis.
            const float degreesPerSecond = +90f * 0.90f;
            rotator.transform.Rotate(0f, 0f, Time.deltaTime * degreesPerSecond);
        }


        public void OnClick()
        {
            decorationController.OnClickVisit();
        }
    }
}
