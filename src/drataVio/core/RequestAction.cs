/*
 * Describes what a cacheable request exposes to its sender: its name, HTTP method, fields,
 * headers, serialization binder and timeout. It also declares callbacks for an HTTP error, a JSON
 * error, an error response, success and completion.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using drataVio.core.caching;
using UnityEngine;

namespace drataVio.core {
	
	/// <summary>
	/// T must derive from Result and types the Response&lt;T&gt; passed to OnError and OnSuccess.
	/// The cache identity comes from the inherited SocketHttpCacheable.GetIdentifier.
	/// </summary>
	public interface RequestAction<T> : SocketHttpCacheable where T:Result {
		SerializationBinder GetBinder();
		string GetName();
		Dictionary<string, string> GetFields();
		Dictionary<string, string> GetHeaders();
		
		void AddField(string fieldName, string value);
		void AddField(string fieldName, int value);
		void AddField(string fieldName, bool value);

		void AddHeader(string headerName, string value);
		
		HttpMethod GetHttpMethod();

		void OnHttpError(SocketConnection.HttpSocketResponse response);
		void OnJsonError(Exception exception);
		void OnError(Response<T> response);
		void OnSuccess(Response<T> response);
		void OnComplete();

		/// <summary>How long SocketConnection waits for the reply.</summary>
		TimeSpan GetTimeout() { return App.REQUEST_TIMEOUT; }
	}

	public enum ShowResult {
		Finished, Failed, Skipped
	}
}
