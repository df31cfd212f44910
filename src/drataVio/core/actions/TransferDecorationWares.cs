/*
 * Action "transferDecorationWares" that identifies the decoration only by its integer position.
 */
using System;

namespace drataVio.core.actions
{
    public sealed class TransferDecorationWares : AbstractUpdate<DefaultResult>
    {

        public TransferDecorationWares(Int32 decorationPosition)
            : base("transferDecorationWares")
        {
            AddField("decorationPosition", decorationPosition);
        }
    }
}
