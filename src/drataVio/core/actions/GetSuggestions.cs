/*
 * Fetches name suggestions for a search term. It sends the participants to leave out as a JSON
 * object split into user IDs and group IDs.
 */
using System.Collections.Generic;
using drataVio.models.messaging;
using drataVio.models.profiles;
using Newtonsoft.Json;

namespace drataVio.core.actions {

	public sealed class GetSuggestions : AbstractUpdate<GetSuggestions.Result> {
		public GetSuggestions (string searchTerm, IEnumerable<Recipient> excludedParticipants) :
		base("getSuggestions", HttpMethod.Get) {

			Exclude exclude = new Exclude (excludedParticipants);

			AddField("name", searchTerm);
			// Newtonsoft serialises the public fields. For example, user 5 and group 9 give
			// {"user":[5],"group":[9]}.
			AddField("excluded", JsonConvert.SerializeObject(exclude));
		}

		private class Exclude {

			public List<int> user = new List<int> ();
			public List<int> group = new List<int> ();

			/// <summary>
			/// Any type other than "user" goes to the group list. A null sequence throws in the
			/// foreach.
			/// </summary>
			public Exclude (IEnumerable<Recipient> excludedParticipants) {
				foreach (Recipient recipient in excludedParticipants) {
					if (recipient.type == "user") {
						user.Add(recipient.id);
					} else {
						group.Add(recipient.id);
					}
				}
			}
		}

		public class Result : DefaultResult {
			public List<IProfile> suggestions;
		}
	}
}
