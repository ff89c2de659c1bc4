// Replacement for the app's real back end (not to be had here): the web socket the app keeps open,
// which carries the server's update messages and answers requests sent over it.
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ValnoRo.Server
{
    /// <summary>
    /// Open sockets, each of a signed-in user (session token in the X-Access-Token cookie).
    /// </summary>
    public class SocketHub
    {
        class Connection
        {
            public WebSocket Socket;
            public string UserId;
            public string Token;
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        readonly ConcurrentDictionary<Guid, Connection> _connections = new ConcurrentDictionary<Guid, Connection>();
        readonly ServerState _state;

        public Dispatcher Dispatcher { get; set; }

        public SocketHub(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// Accepts a socket whose X-Access-Token cookie holds a valid session token (401 otherwise),
        /// then reads requests from it until it closes.
        /// </summary>
        public async Task Accept(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var token = context.Request.Cookies[Program.SecureHeader];
            string userId;
            lock (_state.Lock)
            {
                userId = _state.CheckSessionToken(token);
            }

            if (userId == null)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }

            var connection = new Connection { Socket = await context.WebSockets.AcceptWebSocketAsync(), UserId = userId, Token = token };
            var id = Guid.NewGuid();
            _connections[id] = connection;
            try
            {
                var buffer = new byte[16 * 1024];
                var message = new StringBuilder();
                while (connection.Socket.State == WebSocketState.Open)
                {
                    var result = await connection.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), context.RequestAborted);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await connection.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        break;
                    }

                    message.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }

                    var answer = Dispatcher.Handle(message.ToString(), false, token);
                    message.Clear();
                    await Send(connection, answer);
                }
            }
            catch (Exception exception) when (exception is WebSocketException || exception is OperationCanceledException)
            {
            }
            finally
            {
                _connections.TryRemove(id, out _);
            }
        }

        /// <summary>
        /// Sends a message to the open sockets of the department's users, except those opened with
        /// the session token that caused it: that app has already counted its own change.
        /// </summary>
        public void Broadcast(string department, string message, string senderToken)
        {
            foreach (var connection in _connections.Values)
            {
                if (senderToken != null && connection.Token == senderToken)
                {
                    continue;
                }

                string userDepartment;
                lock (_state.Lock)
                {
                    userDepartment = (string)_state.Profile(connection.UserId)?["department_id"];
                }

                if (userDepartment == department)
                {
                    _ = Send(connection, message);
                }
            }
        }

        static async Task Send(Connection connection, string message)
        {
            await connection.SendLock.WaitAsync();
            try
            {
                if (connection.Socket.State == WebSocketState.Open)
                {
                    await connection.Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None);
                }
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                connection.SendLock.Release();
            }
        }
    }
}
