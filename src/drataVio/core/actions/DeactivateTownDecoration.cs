using drataVio.models;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	/// <summary>
	/// Sends a request to deactivate a town decoration. An ID that is not in
	/// Models.con.townDecorations throws ArgumentException before the field is added.
	/// </summary>
	public sealed class DeactivateTownDecoration : AbstractUpdate <DefaultResult> {

		public DeactivateTownDecoration (int id) : base("deactivateTownDecoration") {
			if(!Models.con.townDecorations.ContainsKey(id)) {
				throw new System.ArgumentException("id = " + id);
			}

			AddField("id", id);
		}
	}
}
