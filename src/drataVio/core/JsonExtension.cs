using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace drataVio.core {

	public static class JsonExtension {

		/// <summary>Type names in the JSON ("$type": "user") bind through the action's binder.</summary>
		public static JsonSerializerSettings Settings(SerializationBinder binder) {
			return new JsonSerializerSettings {
				TypeNameHandling = TypeNameHandling.Auto,
				Binder = binder,
				NullValueHandling = NullValueHandling.Ignore
			};
		}

		/// <summary>
		/// Null when the text can't be parsed. A member that doesn't fit is skipped: the root of a
		/// reply holds models under names a Result may use otherwise ("user" in GetUser.Result). A
		/// Result keeps the text for HandleResult.
		/// </summary>
		public static T FromJson<T>(string json) where T : class {
			try {
				var value = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings {
					Error = (sender, e) => e.ErrorContext.Handled = e.CurrentObject != null
				});
				var result = value as Result;
				if (result != null)
					result.rawJson = json;
				return value;
			}
			catch (JsonException) {
				return null;
			}
		}

		/// <summary>A time in seconds since 1970 (UTC), as the server and SocketConnection give it.</summary>
		public static DateTime FromTimeString(double seconds) {
			return DateTime.SpecifyKind(DateTime.UnixEpoch.AddSeconds(seconds), DateTimeKind.Utc);
		}
	}

	public static class Json {
		public static string Serialize(object value) {
			return JsonConvert.SerializeObject(value);
		}
	}
}
