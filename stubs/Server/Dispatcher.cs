// Replacement for the app's real back end (not to be had here): reads the ServerRequest envelope,
// checks the token the command needs, runs its handler and writes the ServerResponse envelope.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server
{
    /// <summary>
    /// Which endpoint a command is sent to and which token it carries in X-Access-Token.
    /// </summary>
    public enum Access
    {
        /// <summary>Public endpoint, no token (activation).</summary>
        Public,
        /// <summary>Private endpoint with the device's timeless token (sign-in).</summary>
        Device,
        /// <summary>Private endpoint with a session token.</summary>
        Session
    }

    /// <summary>
    /// One command being handled: the caller, its data and the socket messages it causes.
    /// </summary>
    public class Call
    {
        public ServerState State { get; set; }
        public JObject Data { get; set; }
        public string UserId { get; set; }
        public string DeviceId { get; set; }
        public JObject Profile => State.Profile(UserId);
        public List<(string Department, string Message)> Pushes { get; } = new List<(string, string)>();

        /// <summary>
        /// Queues a server-initiated message (no message_id) about an item of the given department,
        /// sent once the command is done to the sockets of that department's users but the sender's.
        /// </summary>
        public void Push(string type, string command, JObject data)
        {
            var message = Dispatcher.Envelope(null, type, "1", command, Reply.Ok(data)).ToString(Formatting.None);
            Pushes.Add(((string)data["department_id"], message));
        }
    }

    /// <summary>
    /// Status and data of an answer. Codes as the app reads them: 200 success, 401 Unauthorized
    /// (the app signs out), 400 any other refusal; the message is the error key the app shows.
    /// </summary>
    public class Reply
    {
        public long Code { get; set; }
        public string Message { get; set; }
        public JToken Data { get; set; }

        public static Reply Ok(JToken data = null)
        {
            return new Reply { Code = 200, Message = string.Empty, Data = data ?? new JObject() };
        }

        public static Reply Error(string key)
        {
            return new Reply { Code = 400, Message = key };
        }

        public static Reply Unauthorized(string key)
        {
            return new Reply { Code = 401, Message = key };
        }

        public static Reply Updated(long stamp)
        {
            return Ok(new JObject { ["updated"] = stamp });
        }
    }

    public class Dispatcher
    {
        class Command
        {
            public Access Access;
            public Func<Call, Reply> Handler;
        }

        readonly Dictionary<string, Command> _commands = new Dictionary<string, Command>();
        readonly ServerState _state;
        readonly SocketHub _hub;

        public Dispatcher(ServerState state, SocketHub hub)
        {
            _state = state;
            _hub = hub;
            Handlers.AccountHandlers.Register(this);
            Handlers.CalloutHandlers.Register(this);
            Handlers.OrderHandlers.Register(this);
            Handlers.PeopleHandlers.Register(this);
            Handlers.ReferenceHandlers.Register(this);
            Handlers.WorkScheduleHandlers.Register(this);
        }

        /// <summary>
        /// Commands are told apart by the header's type (the app's module) and command name.
        /// </summary>
        public void Add(string type, string command, Access access, Func<Call, Reply> handler)
        {
            _commands[type + "/" + command] = new Command { Access = access, Handler = handler };
        }

        /// <summary>
        /// Handles one request body sent to the public or the private endpoint (or over the socket,
        /// which counts as private) and returns the response body.
        /// </summary>
        public string Handle(string body, bool isPublic, string token)
        {
            JObject request;
            try
            {
                request = (JObject)JsonConvert.DeserializeObject(body, ServerState.JsonSettings);
            }
            catch (Exception)
            {
                request = null;
            }

            var messageId = (string)request?["message_id"];
            var header = request?["header"] as JObject;
            var type = (string)header?["type"] ?? string.Empty;
            var version = (string)header?["version"] ?? "1";
            var name = (string)header?["command"] ?? string.Empty;

            Reply reply;
            var call = new Call { State = _state, Data = request?["data"] as JObject ?? new JObject() };
            lock (_state.Lock)
            {
                reply = Run(call, type, name, isPublic, token);
            }

            foreach (var push in call.Pushes)
            {
                _hub.Broadcast(push.Department, push.Message, token);
            }

            return Envelope(messageId, type, version, name, reply).ToString(Formatting.None);
        }

        Reply Run(Call call, string type, string name, bool isPublic, string token)
        {
            if (!_commands.TryGetValue(type + "/" + name, out var command) || (command.Access == Access.Public) != isPublic)
            {
                return Reply.Error("unknown_command");
            }

            if (command.Access == Access.Device)
            {
                if (token == null || !_state.DeviceTokens.TryGetValue(token, out var deviceId))
                {
                    return Reply.Unauthorized("invalid_activation");
                }

                call.DeviceId = deviceId;
            }

            if (command.Access == Access.Session)
            {
                call.UserId = _state.CheckSessionToken(token);
                if (call.UserId == null)
                {
                    return Reply.Unauthorized("invalid_credentials");
                }
            }

            try
            {
                return command.Handler(call);
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is ArgumentException || exception is JsonException)
            {
                return Reply.Error("invalid_data");
            }
        }

        /// <summary>
        /// The ServerResponseData envelope; message_id names the request answered and is left out of
        /// server-initiated messages.
        /// </summary>
        public static JObject Envelope(string messageId, string type, string version, string command, Reply reply)
        {
            var envelope = new JObject
            {
                ["Uuid"] = Guid.NewGuid().ToString(),
                ["type"] = type,
                ["version"] = version,
                ["command"] = command,
                ["status"] = new JObject { ["code"] = reply.Code, ["message"] = reply.Message ?? string.Empty },
                ["data"] = reply.Data
            };
            if (!string.IsNullOrEmpty(messageId))
            {
                envelope.AddFirst(new JProperty("message_id", messageId));
            }

            return envelope;
        }
    }
}
