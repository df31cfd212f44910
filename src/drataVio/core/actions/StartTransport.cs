/*
 * Action "startTransport" that names the transported ware by its wareType string.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class StartTransport : AbstractUpdate<DefaultResult>
    {

        public StartTransport(String wareType)
            : base("startTransport")
        {
            AddField("wareType", wareType);
        }
    }
}
