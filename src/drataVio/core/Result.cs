using System;
using System.Collections.Generic;
using drataVio.core.serverEvent;
using drataVio.models;
using Newtonsoft.Json;

namespace drataVio.core {

	/// <summary>
	/// Post is the default. A Get reply carries no models, and only a Get request has a cache
	/// identifier.
	/// </summary>
	public enum HttpMethod {
		Post, Get
	}

	/// <summary>
	/// The root of every reply: code and message of ErrorResult, isBlocked and needsUpdate, the
	/// server time, the action's result under "result", the models and the server events. App
	/// parses the root as the action's Result for the time; HandleResult then reads the whole reply.
	/// </summary>
	public abstract class Result {
		public int code;
		[JsonProperty("message")] public string msg;
		public bool isBlocked;
		public bool needsUpdate;

		/// <summary>Server time of the reply, in seconds since 1970.</summary>
		public long time;

		/// <summary>Server time and round trip, in ticks (App.SendSocketRequest).</summary>
		[JsonIgnore] public long server;
		[JsonIgnore] public long client;

		/// <summary>The reply this root was parsed from (JsonExtension.FromJson).</summary>
		[JsonIgnore] internal string rawJson;

		/// <summary>
		/// Builds the Response from the reply with the action's binder and hands it to the action:
		/// OnSuccess for code 0, OnError for any other code, OnJsonError when the reply doesn't
		/// parse; OnComplete in every case, before OnSuccess and OnError so that the button it enables
		/// takes the state the new models give it. The root's values (code, message, flags, times)
		/// go into the result.
		/// </summary>
		public void HandleResult<T>(RequestAction<T> action) where T : Result {
			Response<T> response;
			try {
				response = JsonConvert.DeserializeObject<Response<T>>(rawJson, JsonExtension.Settings(action.GetBinder()));
			}
			catch (JsonException e) {
				action.OnJsonError(e);
				action.OnComplete();
				return;
			}
			if (response.result == null)
				response.result = (T)this;
			response.result.code = code;
			response.result.msg = msg;
			response.result.isBlocked = isBlocked;
			response.result.needsUpdate = needsUpdate;
			response.result.time = time;
			response.result.server = server;
			response.result.client = client;
			action.OnComplete();
			if (code == 0)
				action.OnSuccess(response);
			else
				action.OnError(response);
		}
	}

	public class DefaultResult : Result {
	}

	/// <summary>The code and message of a reply; App.SendSocketRequest lists the codes.</summary>
	public class ErrorResult {
		public int code;
		public string message;
	}

	public class Response<T> where T : Result {
		public T result;
		public All all;
		public Constants con;
		public Localization i18n;
		public User user;
		public Town town;
		public Map map;
		public Group group;
		public Wares wares;
		public List<IServerEvent> events;
	}
}
