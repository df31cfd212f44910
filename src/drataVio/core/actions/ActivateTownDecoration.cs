/*
 * Requests activation of a town decoration by id, throwing ArgumentException when the id is not a
 * key of Models.con.townDecorations.
 */
using drataVio.models;
using System;

namespace drataVio.core.actions
{
    public sealed class ActivateTownDecoration:AbstractUpdate<DefaultResult> {
        public ActivateTownDecoration(int id):base("activateTownDecoration") {
            if (!Models.con.townDecorations.ContainsKey(id)) {
                throw new ArgumentException("id = " + id);
            }
            this.AddField("id", id);
        }
    }
}
