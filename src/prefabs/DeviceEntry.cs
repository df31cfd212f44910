/*
 * Shows one row of the device list. DeviceScroller calls SetDevice with the owning DeviceManager
 * and a device record. The row then sets the name, model, colours, delete button and platform
 * icon. Rename and delete run server actions. On success they call DeviceManager.Refresh, which
 * fetches the list again and rebinds every row.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs
{
    public class DeviceEntry : MonoBehaviour
    {
        public Text deviceName;
        public GameObject editContainer;
        public InputField newName;
        public Text description;
        public Button buttonDelete;

        public Image editorIcon;
        public Image androidIcon;
        public Image iosIcon;
        public Image winIcon;
        public Image macIcon;
        public Image webglIcon;

        DeviceManager _deviceManager;
        GetDevices.UserDevice _device;


        /// <summary>
        /// Light grey marks other devices and light blue marks the device this app is running on.
        /// </summary>
        static readonly Color otherDevice = new Color32(0xeb, 0xeb, 0xeb, 0xff);
        static readonly Color currentDevice = new Color32(0x62, 0xd3, 0xff, 0xff);

        public void SetDevice(DeviceManager deviceManager, GetDevices.UserDevice device)
        {
            _deviceManager = deviceManager;
            _device        = device;
            
            newName.text        = deviceName.text = _device.name;
            description.text    = _device.model;

            // A device whose token matches this app's device token is the current one. It is
            // highlighted and can never be deleted. Other devices can be deleted unless their
            // platform is WebGL.
            if (_device.token == App.instance.deviceIdentifier.GetToken())
            {
                deviceName.color = description.color = currentDevice;
                buttonDelete.SetActive(false);
            }
            else
            {
                deviceName.color = description.color = otherDevice;
                buttonDelete.SetActive(_device.platformID != RuntimePlatform.WebGLPlayer);
            }

            SetPlatformIcon(_device);
        }
        
        void SetPlatformIcon(GetDevices.UserDevice device)
        {
            // Every icon is hidden first because the scroller reuses row objects, so an icon left
            // on from an earlier device would otherwise remain.
            editorIcon.SetActive(false);
            androidIcon.SetActive(false);
            iosIcon.SetActive(false);
            winIcon.SetActive(false);
            macIcon.SetActive(false);
            webglIcon.SetActive(false);

            switch (device.platformID)
            {
                case RuntimePlatform.OSXPlayer:
                    macIcon.gameObject.SetActive(true);
                    break;
                case RuntimePlatform.WindowsPlayer:
                    winIcon.gameObject.SetActive(true);
                    break;
                case RuntimePlatform.Android:
                    androidIcon.gameObject.SetActive(true);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    iosIcon.gameObject.SetActive(true);
                    break;
                case RuntimePlatform.WebGLPlayer:
                    webglIcon.gameObject.SetActive(true);
                    break;
                default:
                    // covers WindowsEditor, OSXEditor and unsupported platforms
                    editorIcon.gameObject.SetActive(true);
                    break;
            }
        }

        public void EditName()
        {
            // WebGL devices never get the rename editor.
            editContainer.SetActive(_device.platformID != RuntimePlatform.WebGLPlayer);
        }

        public void CancelEdit()
        {
            editContainer.SetActive(false);
            // Cancelling discards typed text by restoring the stored name.
            newName.text = _device.name;
        }

        public void RenameDevice()
        {
            var name = newName.text.Trim();
            // The trimmed name must be 3 to 32 characters long. For example, "  ab  " trims to
            // "ab", which has length 2, so the error dialog is shown and nothing is sent.
            if (name.Length < 3 || name.Length > 32)
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("deviceName.minLengthError"));
                return;
            }

            // On success the editor closes and the manager reloads the list, so this row is
            // rebound with the renamed record.
            new RenameDevice(_device, name).Run(r =>
            {
                editContainer.SetActive(false);
                _deviceManager.Refresh();
            });
        }

        public void DeleteDevice()
        {
            Dialog.Show(Models.i18n.Get("deleteDeviceTitle"), Models.i18n.Get("deleteDeviceText"), Models.i18n.Get("yes"), dialog =>
            {
                // The confirmation dialog stays open until the delete action reports success. It
                // then slides out after the refresh is started.
                new DeleteDevice(_device).Run(r =>
                {
                    _deviceManager.Refresh();
                    dialog.SlideOut();
                });
            }, Models.i18n.Get("no"));
        }
    }
}
