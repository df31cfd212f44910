/*
 * Sends a request to create a group, with four string fields: name, tag, profile text and image.
 */
using UnityEngine.Analytics;
using drataVio.models;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class CreateGroup : AbstractUpdate <DefaultResult> {
		public CreateGroup (string name, string tag, string profileText, string image) : base("createGroup") {
			AddField("name", name);
			AddField("tag", tag);
			AddField("profileText", profileText);
			AddField("image", image);
		}
	}
}
