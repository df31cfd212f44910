/*
 * Spinning icon over a building that shows its stored wares. Awake fixes the resource: money for
 * decorations, otherwise the building type's resource from the constants. It spins while wares are
 * below their maximum and stops once full; its mesh is green while the town holds less than its
 * limit of that resource and red otherwise. A click on a money icon transfers the building's wares
 * into town storage; any other resource unloads its transport instead, and a message is shown when
 * part of the load does not fit.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.Wares;
using scene.audio;
using UnityEngine;
using prefabs;

namespace drataVio.town {
    public class WaresIcon : MonoBehaviour
    {
        public string buildingType;

        public Mesh greenMesh;
        public Mesh redMesh;

        public MeshFilter rotator;

        private string _resource;
        private bool _isRotating = true;
        private static Quaternion _startRotation = Quaternion.Euler(-90f, 0f, 0f);

        void Awake()
        {
            // buildingType has to be "decoration" or a key of the building constants, or this
            // lookup fails in Awake.
            _resource = (buildingType == "decoration") ? "money" : Models.con.buildings[buildingType].resource;
        }

        private void Update()
        {
            if (!_isRotating)
            {
                return;
            }
            // 90 times 0.9 gives 81 degrees per second about the local z axis.
            const float degreesPerSecond = +90f*0.90f;
            rotator.transform.Rotate(0f, 0f, Time.deltaTime*degreesPerSecond);
        }

        public void AdjustColor(int resourceAmount, int resourceMax)
        {
            // Equal counts count as full; e.g. 100 of 100 picks the red mesh.
            rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
        }

        public void AdjustRotation(BuildingWares wares)
        {
            // Full wares stop the spin; otherwise a stopped icon is reset to its start pose before
            // spinning again.
            if (wares.wares >= wares.maxWares)
            {
                StopRotation();
            }
            else
            {
                // Restart it if necessary
                if (!_isRotating)
                {
                    rotator.transform.rotation = _startRotation;
                }
                _isRotating = true;
            }
        }

        public void StopRotation()
        {
            // Only money icons are put back to the start pose; others keep the angle they stopped
            // at.
            _isRotating = false;
            // Reset the rotation when we stop
            if (_resource == "money")
                rotator.transform.rotation = _startRotation;
        }

        /// <summary>
        /// Money goes through the building transfer; every other resource goes through the
        /// transport unload.
        /// </summary>
        public void OnClick(Vector2 pos)
        {
            if (_resource == "money")
                TransferWares(pos);
            else
                UnloadTransport(pos);
        }

        private void TransferWares(Vector2 pos)
        {
            // A full storage shows a dialog and leaves the icon visible for a later try.
            if (Models.town.IsStorageFull(_resource))
            {
                Dialog.Show(Models.i18n.Get("town.storage.full.title"),
                    Models.i18n.Get("town.storage.full.text", "resourcename", Models.i18n.Get(_resource)));
                return;
            }
            // The icon is hidden before the action runs, so a second click cannot resend it.
            gameObject.SetActive(false);

            // Stock before the action is kept so the animation shows only the gain.
            var old = Models.town.wares[_resource];
            new core.actions.TransferWares(buildingType).Run(a =>
            {
                Sound.TRANSFER_WARES.Play();
                TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);
            });
        }

        private void UnloadTransport(Vector2 pos)
        {
            // Free space is the limit minus current stock; none left shows the same storage-full
            // dialog, and the icon stays shown.
            if ((Models.town.maxWares[_resource] - Models.town.wares[_resource]) <= 0)
            {
                Dialog.Show(Models.i18n.Get("town.storage.full.title"),
                    Models.i18n.Get("town.storage.full.text", "resourcename", Models.i18n.Get(_resource)));
                return;
            }

            // Stock and load are recorded before the unload so a partial unload can be reported.
            var old = Models.town.wares[_resource];
            var load = Models.map.transports[_resource].amount;
            new core.actions.UnloadTransport(_resource).Run(a =>
            {
                Sound.TRANSFER_WARES.Play();
                TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);
                // Cargo left in the transport means storage ran out; e.g. limit 100, stock 90,
                // load 25 moves 10 and reports 10 of 25.
                if (Models.map.transports[_resource].amount > 0)
                {
                    prefabs.OutpostSectionTransport.ShowStorageFullMessage(Models.town.wares[_resource] - old, load, _resource);
                }
            });
        }

    }

}
