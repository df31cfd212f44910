/*
 * Action "renameDevice" that identifies the device by its token, not by its current name, and
 * sends the new name.
 */
using System;

namespace drataVio.core.actions
{
    public sealed class RenameDevice : AbstractUpdate<DefaultResult>
    {
        public RenameDevice(GetDevices.UserDevice device, String newName)
            : base("renameDevice")
        {
            AddField("deviceToken", device.token);
            AddField("name", newName);
        }
    }
}
