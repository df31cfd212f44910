using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using drataVio.core.actions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace drataVio.core {

	/// <summary>
	/// One WebSocket to the server ("socket" under the base URL). On opening, the server sends the
	/// socket id; InitApp goes out with it, and once it succeeds the connection counts as connected
	/// and onConnected runs. A request goes out as {id, action, fields, headers, method}, its reply
	/// comes back as {id, status, body} and reaches the callback on the main thread, inside the
	/// frame loop, with the reply text and the arrival time in seconds since 1970. A reply that is
	/// missing after the action's timeout calls its OnHttpError(null).
	/// </summary>
	public static class SocketConnection {

		public class HttpSocketResponse {
			public int statusCode;
		}

		class Pending {
			internal Action<string, double> callback;
			internal Action<HttpSocketResponse> onHttpError;
		}

		static readonly Dictionary<int, Pending> _pending = new Dictionary<int, Pending>();
		static readonly object _lock = new object();
		static Uri _uri;
		static Action _onConnected;
		static SynchronizationContext _context;
		static ClientWebSocket _socket;
		static Task _sending = Task.CompletedTask;
		static bool _connected;
		static int _nextID;

		public static void Init(Uri baseUrl, Action onConnected) {
			_uri = new UriBuilder(new Uri(baseUrl, "socket")) { Scheme = baseUrl.Scheme == "https" ? "wss" : "ws" }.Uri;
			_onConnected = onConnected;
			Close();
			Connect();
		}

		public static bool IsConnected() {
			return _connected;
		}

		/// <summary>Opens the socket again unless it is open or opening.</summary>
		public static void Reconnect() {
			if (_uri != null && (_socket == null || _socket.State > WebSocketState.Open))
				Connect();
		}

		public static void SendHttpRequest<T>(RequestAction<T> action, Action<string, double> callback) where T : Result {
			CaptureContext();
			var socket = _socket;
			int id;
			lock (_lock) {
				id = ++_nextID;
				_pending[id] = new Pending { callback = callback, onHttpError = action.OnHttpError };
			}
			string message = JsonConvert.SerializeObject(new {
				id, action = action.GetName(), fields = action.GetFields(), headers = action.GetHeaders(),
				method = action.GetHttpMethod().ToString().ToUpperInvariant()
			});
			lock (_lock)
				_sending = _sending.ContinueWith(_ => socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
			Task.Delay(action.GetTimeout()).ContinueWith(_ => Answer(id, null, 0));
		}

		static void CaptureContext() {
			if (SynchronizationContext.Current != null)
				_context = SynchronizationContext.Current;
		}

		static void Connect() {
			CaptureContext();
			_connected = false;
			var socket = _socket = new ClientWebSocket();
			var connecting = socket.ConnectAsync(_uri, CancellationToken.None);
			lock (_lock)
				_sending = connecting;
			Task.Run(() => Receive(socket, connecting));
		}

		static void Close() {
			_connected = false;
			if (_socket != null)
				_socket.Abort();
			_socket = null;
		}

		static async Task Receive(ClientWebSocket socket, Task connecting) {
			var buffer = new byte[1 << 16];
			try {
				await connecting;
				while (socket.State == WebSocketState.Open) {
					var text = new StringBuilder();
					WebSocketReceiveResult received;
					do {
						received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
						text.Append(Encoding.UTF8.GetString(buffer, 0, received.Count));
					} while (!received.EndOfMessage);
					if (received.MessageType == WebSocketMessageType.Close)
						break;
					var message = JObject.Parse(text.ToString());
					if (message["socketID"] != null)
						Post(() => OnOpened(socket, (string)message["socketID"]));
					else
						Answer((int)message["id"], (string)message["body"], (int?)message["status"] ?? 200);
				}
			}
			catch (Exception e) {
				if (socket == _socket)
					Debug.LogWarning("socket closed: " + e.Message);
			}
			if (socket == _socket)
				_connected = false;
		}

		/// <summary>Sends InitApp with the socket id; its success makes the connection usable.</summary>
		static void OnOpened(ClientWebSocket socket, string socketID) {
			if (socket != _socket)
				return;
			AbstractUpdate<InitApp.Result>.OnSuccessDelegate connected = result => {
				_connected = true;
				_onConnected();
			};
			if (Application.platform == RuntimePlatform.WebGLPlayer)
				App.instance.facebook.GetAccessToken().Done(token => new InitApp(socketID, token).Run(connected));
			else
				new InitApp(socketID).Run(connected);
		}

		/// <summary>Hands a reply (or, with a null body, the timeout) to its request, once.</summary>
		static void Answer(int id, string body, int status) {
			double clientIn = (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
			Pending pending;
			lock (_lock) {
				if (!_pending.Remove(id, out pending))
					return;
			}
			if (status == 200)
				Post(() => pending.callback(body, clientIn));
			else
				Post(() => pending.onHttpError(status == 0 ? null : new HttpSocketResponse { statusCode = status }));
		}

		static void Post(Action work) {
			if (_context != null)
				_context.Post(_ => work(), null);
			else
				work();
		}
	}
}
