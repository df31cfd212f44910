// Stand-in for the game's server: a plain server on 127.0.0.1 speaking SocketConnection's protocol
// (one WebSocket at /socket: first the socket id, then per request {id, action, fields, headers,
// method} → {id, status, body}). It holds one player's state from gamestate.json and answers every
// action with code 0, the result of the data file's "results" section, and the models; it
// computes no game rules. initApp gets a token, modifyUser's value and setTownDefense's defense are
// stored, the data file's "reply" section goes into every reply's root (isBlocked, needsUpdate), the
// requests are kept for tests, and Payment's endpoint (POST /api/unity.php) answers with the data
// file's offer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public sealed class ReceivedRequest
    {
        public string action;
        public string method;
        public Dictionary<string, string> fields;
        public Dictionary<string, string> headers;
    }

    public static class Server
    {
        static readonly string[] PLAYER_MODELS = { "user", "town", "map", "group", "wares" };
        static readonly string[] ALL_MODELS = { "user", "town", "map", "group", "wares", "all", "con", "i18n" };

        static WebApplication _app;
        static JsonObject _data;
        static readonly List<JsonNode> _events = new List<JsonNode>();
        static readonly List<ReceivedRequest> _requests = new List<ReceivedRequest>();
        static readonly List<WebSocket> _sockets = new List<WebSocket>();
        static int _nextCode;

        /// <summary>Starts on 127.0.0.1 at the port (0: a free one) and returns the port.</summary>
        public static int Start(int port)
        {
            _data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gamestate.json"))).AsObject();
            lock (_requests) _requests.Clear();
            lock (_events) _events.Clear();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            _app = builder.Build();
            _app.UseWebSockets();
            _app.Map("/socket", Socket);
            _app.MapPost("/api/unity.php", () => Results.Text(_data["payment"].ToJsonString(), "application/json"));
            _app.StartAsync().GetAwaiter().GetResult();
            return new Uri(_app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
        }

        public static void Stop()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            _app = null;
        }

        /// <summary>The requests received so far, oldest first.</summary>
        public static List<ReceivedRequest> Requests()
        {
            lock (_requests) return _requests.ToList();
        }

        /// <summary>A server event (JSON with its "$type") sent with the next reply.</summary>
        public static void AddEvent(string json)
        {
            lock (_events) _events.Add(JsonNode.Parse(json));
        }

        /// <summary>The next reply carries this error code (App.SendSocketRequest lists them).</summary>
        public static void FailNext(int code)
        {
            _nextCode = code;
        }

        /// <summary>Drops every open connection, as a lost network does.</summary>
        public static void DropConnections()
        {
            lock (_sockets) _sockets.ForEach(socket => socket.Abort());
        }

        /// <summary>
        /// Replaces a model ("models", "user") or an action's result ("results", "getUser") and
        /// returns the one it held (null for none), for a test to put back.
        /// </summary>
        public static JsonNode Set(string section, string name, JsonNode value)
        {
            lock (_data)
            {
                var old = _data[section][name]?.DeepClone();
                _data[section][name] = value?.DeepClone();
                return old;
            }
        }

        /// <summary>The current state of a model ("user", "town", …).</summary>
        public static JsonNode Model(string name)
        {
            lock (_data) return _data["models"][name]?.DeepClone();
        }

        static async Task Socket(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            lock (_sockets) _sockets.Add(socket);
            try
            {
                await Send(socket, new JsonObject { ["socketID"] = Guid.NewGuid().ToString("N") });
                var buffer = new byte[1 << 16];
                while (socket.State == WebSocketState.Open)
                {
                    var text = new StringBuilder();
                    WebSocketReceiveResult received;
                    do
                    {
                        received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        text.Append(Encoding.UTF8.GetString(buffer, 0, received.Count));
                    } while (!received.EndOfMessage);
                    if (received.MessageType == WebSocketMessageType.Close)
                        break;
                    var message = JsonNode.Parse(text.ToString());
                    await Send(socket, new JsonObject { ["id"] = message["id"].DeepClone(), ["status"] = 200, ["body"] = Answer(message) });
                }
            }
            finally
            {
                lock (_sockets) _sockets.Remove(socket);
            }
        }

        static Task Send(WebSocket socket, JsonNode message)
        {
            return socket.SendAsync(Encoding.UTF8.GetBytes(message.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        static Dictionary<string, string> Strings(JsonNode node)
        {
            return node == null ? new Dictionary<string, string>() : node.AsObject().ToDictionary(e => e.Key, e => e.Value?.ToString());
        }

        static string Answer(JsonNode message)
        {
            var request = new ReceivedRequest
            {
                action = (string)message["action"],
                method = (string)message["method"],
                fields = Strings(message["fields"]),
                headers = Strings(message["headers"])
            };
            lock (_requests) _requests.Add(request);

            var reply = new JsonObject { ["code"] = Interlocked.Exchange(ref _nextCode, 0), ["message"] = "", ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            lock (_data)
            {
                var models = _data["models"].AsObject();
                var result = _data["results"][request.action]?.DeepClone().AsObject() ?? new JsonObject();
                if (request.action == "initApp")
                    result["token"] = string.IsNullOrEmpty(request.fields.GetValueOrDefault("token")) ? Guid.NewGuid().ToString("N") : request.fields["token"];
                if (request.action == "modifyUser")
                    SetUserValue(models["user"].AsObject(), request.fields["field"], request.fields["value"]);
                if (request.action == "setTownDefense")
                    SetTownDefense(models["town"].AsObject(), JsonNode.Parse(request.fields["params"]));
                if (request.action == "changeMemberRank")
                {
                    models["group"]["members"][request.fields["userID"]]["groupRank"] = int.Parse(request.fields["newRank"]);
                    models["group"]["version"] = (int)models["group"]["version"] + 1;
                }
                reply["result"] = result;
                foreach (var field in _data["reply"].AsObject())
                    reply[field.Key] = field.Value?.DeepClone();
                if (request.method != "GET")
                    foreach (var name in request.action == "initApp" ? ALL_MODELS : PLAYER_MODELS)
                        if (models[name] != null)
                            reply[name] = models[name].DeepClone();
            }
            lock (_events)
            {
                if (_events.Count > 0)
                    reply["events"] = new JsonArray(_events.ToArray());
                _events.Clear();
            }
            return reply.ToJsonString();
        }

        /// <summary>
        /// A user field takes the value in its own JSON kind ("1"/"0" for a flag); tutorialComplete
        /// and tutorialReset add or remove a tutorial step; any other name is a setting.
        /// </summary>
        static void SetUserValue(JsonObject user, string field, string value)
        {
            var tutorial = user["tutorial"].AsArray();
            if (field == "tutorialComplete")
                tutorial.Add(value);
            else if (field == "tutorialReset")
                tutorial.Remove(tutorial.FirstOrDefault(step => (string)step == value));
            else if (!user.ContainsKey(field))
                user["settings"][field] = value == "1";
            else if (user[field] is JsonValue old && old.TryGetValue(out bool _))
                user[field] = value == "1";
            else if (user[field] is JsonValue number && number.TryGetValue(out int _))
                user[field] = int.Parse(value);
            else
                user[field] = value;
            user["version"] = (int)user["version"] + 1;
        }

        /// <summary>The units, positions and boosters the defense was set to are the town's.</summary>
        static void SetTownDefense(JsonObject town, JsonNode defense)
        {
            foreach (var unit in defense["units"].AsObject())
                town["units"][unit.Key] = unit.Value.DeepClone();
            foreach (var position in defense["positions"].AsObject())
                town["defensePositions"][position.Key] = position.Value.DeepClone();
            town["defenseBoosters"] = defense["boosters"].DeepClone();
            town["version"] = (int)town["version"] + 1;
        }

        public static void Main(string[] args)
        {
            int index = Array.IndexOf(args, "--port");
            int port = Start(index >= 0 ? int.Parse(args[index + 1]) : 5080);
            Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/ (GAME_SERVER_URL and PAYMENT_URL); Ctrl+C ends it");
            _app.WaitForShutdown();
        }
    }
}
