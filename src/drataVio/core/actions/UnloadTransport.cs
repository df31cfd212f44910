/*
 * Action "unloadTransport" that names the ware to unload by its wareType string.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class UnloadTransport : AbstractUpdate<DefaultResult>
    {

        public UnloadTransport(String wareType)
            : base("unloadTransport")
        {
            AddField("wareType", wareType);
        }
    }
}
