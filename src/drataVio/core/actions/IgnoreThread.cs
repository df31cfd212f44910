/*
 * Sets or clears the ignore flag on a thread through the "setIgnoreThread" endpoint. The class is
 * internal.
 */
using drataVio.models.messaging;
using drataVio.models;
using scene;

namespace drataVio.core.actions {
	class IgnoreThread : AbstractUpdate <DefaultResult> {

		public IgnoreThread (int threadID, string ignoreAs, bool doIgnore) :
			base("setIgnoreThread") {
				AddField("threadID", threadID);
				AddField("ignoreAs", ignoreAs);
				// The flag is sent as 1 or 0, not as a bool.
				AddField("ignoreThread", doIgnore ? 1 : 0);
		}
	}
}
