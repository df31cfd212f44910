/*
 * Fetches the user's devices with GetDevices each time it is enabled. The scroller is hidden while
 * the request runs, then receives the result, is rewound to the first row and shown again.
 */
using UnityEngine;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs
{
    public class DeviceManager : MonoBehaviour
    {
        public DeviceScroller deviceScroller;

        void OnEnable()
        {
            Refresh();
        }
        
        public void Refresh()
        {
            deviceScroller.gameObject.SetActive(false);
            new GetDevices().Run(result =>
            {
                deviceScroller.SetData(this, result.devices);
                deviceScroller.ToFirst();
                deviceScroller.gameObject.SetActive(true);
            });
        }

        public void Toggle()
        {
            // Turning the object on runs OnEnable, so every toggle to visible fetches a fresh
            // list.
            gameObject.SetActive(!gameObject.activeSelf);
        }
    }
}
