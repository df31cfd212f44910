/*
 * Mutes an audio source whenever the town camera's culling mask leaves out the ignoreDuringVisit
 * layer, listening to the camera's layer-change event only while enabled.
 */
using UnityEngine;

namespace drataVio.town
{
    public class MuteDuringVisitTown : MonoBehaviour
    {

        public AudioSource audioSouce;

        void OnEnable()
        {
            scene.Controllers.town.cameraController.OnCameraLayerChanged += OnCameraLayerChanged;
        }

        void OnDisable()
        {
            scene.Controllers.town.cameraController.OnCameraLayerChanged -= OnCameraLayerChanged;
        }

        void OnCameraLayerChanged(Camera c)
        {
            // A mask with every bit set except that layer's bit.
            var ignoreThis = ~(1 << LayerMask.NameToLayer("ignoreDuringVisit"));
            // ORing adds nothing only if the camera lacks that layer's bit; e.g. a mask without it
            // equals ignoreThis and mutes the source.
            audioSouce.mute = (c.cullingMask | ignoreThis) == ignoreThis;
        }

    }

}
