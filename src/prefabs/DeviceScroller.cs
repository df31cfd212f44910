/*
 * Acts as the setup hook for an InfiniteScroll that lists devices. SetData must run before
 * OnPostSetupItems, which reads the list length. OnPostSetupItems registers OnUpdateItem, makes
 * the parent ScrollRect elastic and sizes the content. OnUpdateItem then binds each pooled row to
 * the device at its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;

namespace prefabs
{
    [RequireComponent(typeof(InfiniteScroll))]
    public class DeviceScroller : MonoBehaviour, IInfiniteScrollSetup
    {
        DeviceManager _deviceManager;
        List<GetDevices.UserDevice> _data;


        public void SetData(DeviceManager deviceManager, List<GetDevices.UserDevice> data)
        {
            _deviceManager = deviceManager;
            _data = data;
        }

        public void ToFirst()
        {
            GetComponent<InfiniteScroll>().Restart(Vector2.up);
        }

        public void OnPostSetupItems()
        {
            InfiniteScroll scroll = GetComponent<InfiniteScroll>();
            scroll.onUpdateItem.AddListener(OnUpdateItem);

            transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

            RectTransform rt = GetComponent<RectTransform>();
            Vector2 size = rt.sizeDelta;
            // The content height is item height times device count. For example, an ItemScale of
            // 100 with 4 devices gives 400.
            size.y = scroll.ItemScale * _data.Count;
            rt.sizeDelta = size;
        }

        public void OnUpdateItem(int index, GameObject obj)
        {
            // Pooled rows whose index falls outside the list are hidden instead of bound.
            if (index < 0 || index >= _data.Count)
            {
                obj.SetActive(false);
                return;
            }

            obj.SetActive(true);

            DeviceEntry entry = obj.GetComponent<DeviceEntry>();
            entry.SetDevice(_deviceManager, _data[index]);
        }
    }
}
