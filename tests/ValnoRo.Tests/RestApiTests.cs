using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Network.Rest.Enums;
using ValnoRo.Core.Common.Services;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.Network.Rest.Services;
using ValnoRo.Core.Unit.Network.Services;
using ValnoRo.Core.Unit.OfflineData.Services;
using ValnoRo.Core.Unit.Orders.Models;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// An HTTP server on a loopback port, one request per connection. For each request the answer
    /// function gives an HTTP status (int), a body to send as JSON, or null to drop the connection
    /// unanswered. It stops when disposed, and by itself after a minute.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port, which the constructor reads back.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<JObject, object> _answer;
        private readonly Timer _deadline;

        public LoopbackServer(Func<JObject, object> answer)
        {
            _answer = answer;
            _listener.Start();
            // LocalEndpoint carries the chosen port only after Start.
            BaseUri = $"http://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}";
            // One-shot timer, with an infinite period, that disposes the server after a minute
            // even if no test does.
            _deadline = new Timer(_ => Dispose(), null, TimeSpan.FromMinutes(1), Timeout.InfiniteTimeSpan);
            // The accept loop runs on the thread pool, so the constructor returns at once.
            Task.Run(Serve);
        }

        public string BaseUri { get; }

        /// <summary>
        /// Path, access token header and body of each request received.
        /// </summary>
        public List<(string Path, string Token, JObject Body)> Requests { get; } = new List<(string, string, JObject)>();

        /// <summary>
        /// The HTTP reply for such an object is 200; success or rejection is carried in
        /// status.code. Data defaults to an empty object so a data field is always present.
        /// </summary>
        public static object Envelope(long code, string message, object data = null) =>
            new { message_id = "reply", status = new { code, message }, data = data ?? new { } };

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // After Stop in Dispose, this call throws and the loop ends.
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    // Requests are served one at a time; the next accept waits until this one is
                    // answered or fails.
                    await Answer(client);
                }
                catch (Exception)
                {
                    // A client that went away: wait for the next one.
                }
                finally
                {
                    client.Dispose();
                }
            }
        }

        private async Task Answer(TcpClient client)
        {
            var stream = client.GetStream();
            var head = new List<byte>();
            // Reads one byte at a time until the blank line after the headers, so no body bytes
            // end up in the header buffer. A stream that ends first gets no answer.
            while (head.Count < 4 || Encoding.ASCII.GetString(head.GetRange(head.Count - 4, 4).ToArray()) != "\r\n\r\n")
            {
                var next = stream.ReadByte();
                if (next < 0)
                {
                    return;
                }

                head.Add((byte)next);
            }

            var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            // From a request line such as "POST /api/public HTTP/1.1" this takes "/api/public".
            var path = lines[0].Split(' ')[1];
            // Each header is split at its first colon, so values that contain colons stay whole.
            // Lookups ignore case.
            var headers = lines.Skip(1).ToDictionary(x => x.Substring(0, x.IndexOf(':')), x => x.Substring(x.IndexOf(':') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
            // Every request must carry Content-Length. The loop reads exactly that many bytes,
            // since ReadAsync may return fewer than asked.
            var bytes = new byte[int.Parse(headers["Content-Length"])];
            for (var read = 0; read < bytes.Length;)
            {
                var count = await stream.ReadAsync(bytes, read, bytes.Length - read);
                if (count == 0)
                {
                    return;
                }

                read += count;
            }

            var body = JObject.Parse(Encoding.UTF8.GetString(bytes));
            // The token is null when the request has no such header.
            headers.TryGetValue(SettingUriData.SecureHeader, out var token);
            lock (Requests)
            {
                Requests.Add((path, token, body));
            }

            var answer = _answer(body);
            if (answer == null)
            {
                // Lingering with a zero timeout makes the Dispose in Serve's finally reset the
                // connection, so the client sees it dropped with no response.
                client.LingerState = new LingerOption(true, 0);
                return;
            }

            // An int answer becomes the status with an empty body: 503 gives "HTTP/1.1 503 X" with
            // Content-Length 0. Any other object is sent as JSON with status 200.
            var status = answer as int? ?? 200;
            var content = answer is int ? new byte[0] : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            var reply = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Type: application/json\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
            await stream.WriteAsync(reply, 0, reply.Length);
            await stream.WriteAsync(content, 0, content.Length);
        }

        public void Dispose()
        {
            _deadline.Dispose();
            // Stopping the listener makes the pending accept throw, which ends Serve.
            _listener.Stop();
        }
    }

    /// <summary>
    /// The REST clients against a loopback server: HTTP errors, rejected envelopes, Unauthorized
    /// leading to the automatic logout, dropped connections and the offline queue.
    /// </summary>
    public class RestApiTests : IDisposable
    {
        // A JWT without "exp", so the token service counts it valid and never logs in again.
        private static readonly string Jwt = "eyJhbGciOiJIUzI1NiJ9." + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"sub\":\"nurse\"}")).TrimEnd('=') + ".sig";

        private readonly TestDatabase _db = new TestDatabase();
        private readonly NotificationHubService _hub = new NotificationHubService();
        /// <summary>
        /// Filled by the hub's OnAutoLogout handler wired in the constructor.
        /// </summary>
        private readonly List<LogoutType> _logouts = new List<LogoutType>();
        private LoopbackServer _server;

        public RestApiTests()
        {
            _hub.OnAutoLogout += (sender, type) => _logouts.Add(type);
        }

        public void Dispose()
        {
            _server?.Dispose();
            _db.Dispose();
        }

        private void Serve(Func<JObject, object> answer)
        {
            _server = new LoopbackServer(answer);
            // BaseUri is static, so this points every client built afterwards at this test's
            // server.
            SettingUriData.BaseUri = _server.BaseUri;
        }

        /// <summary>
        /// Each read builds a new service over the same database, so commands queued by the API are
        /// visible to the checks through another instance.
        /// </summary>
        private OfflineCommandsOperationService Queue => new OfflineCommandsOperationService(_db.Context, _hub);

        private PrivateRestApiService PrivateApi()
        {
            // The token is set directly, with the other dependencies passed as null, so no login
            // request reaches the server.
            var token = new InternalTokenService(null, null, null, _hub);
            token.SetToken(Jwt);
            var http = new HttpClientConnectivityService(new ConnectivityService(), new RestClientService(new RestExceptionHandlerService()));
            // The private API gets the queue and hub, so it can store commands offline and raise
            // logouts. The public API below gets neither.
            return new PrivateRestApiService(new HttpAuthRestService(token, http), new ResponseHandlerService(), Queue, _hub);
        }

        private PublicRestApiService PublicApi() => new PublicRestApiService(new RestClientService(new RestExceptionHandlerService()), new ResponseHandlerService());

        [Fact]
        public async Task RestClient_ReportsHttpErrorStatusWithTheHandlersText()
        {
            Serve(_ => 503);

            var result = await new RestClientService(new RestExceptionHandlerService()).PostAsync<object, ServerResponse>(new { }, SettingUriData.PublicRestUri);

            // The message is the status number followed by the HttpStatusCode name; it does not
            // come from the server's reason phrase "X".
            Assert.Equal((false, HttpStatusCode.ServiceUnavailable, "503 ServiceUnavailable"), (result.OperationSucceeded, result.StatusCode, result.Message));
        }

        [Fact]
        public async Task RestClient_ReportsADroppedConnectionAsAFailureWithStatusOk()
        {
            Serve(_ => null);

            var result = await new RestClientService(new RestExceptionHandlerService()).PostAsync<object, ServerResponse>(new { }, SettingUriData.PublicRestUri);

            Assert.False(result.OperationSucceeded);
            // The connection is reset before any response, so the status stays OK while the result
            // still fails with a non-empty message.
            Assert.Equal(HttpStatusCode.OK, result.StatusCode);
            Assert.False(string.IsNullOrEmpty(result.Message));
        }

        [Fact]
        public async Task RestClient_ReadsABodyLongerThanItsBufferWithoutBreakingUtf8()
        {
            // 3500 characters; each of the four letters takes two bytes in UTF-8, so the body is
            // 6300 bytes and a read boundary can fall inside a character.
            var text = string.Concat(Enumerable.Repeat("їжак ", 700));
            Serve(_ => LoopbackServer.Envelope(200, text));

            var result = await new RestClientService(new RestExceptionHandlerService()).PostAsync<object, ServerResponse>(new { }, SettingUriData.PublicRestUri);

            Assert.True(result.OperationSucceeded);
            Assert.Equal(text, result.Result.Status.Message);
        }

        [Fact]
        public async Task PublicApi_SendsTheEnvelopeAndReturnsTheData()
        {
            Serve(_ => LoopbackServer.Envelope(200, "ok", new { token = "abc" }));

            var result = await PublicApi().TryPostAsync<object, Dictionary<string, string>>(new { code = "1234" }, "auth", "activate");

            Assert.True(result.OperationSucceeded);
            Assert.Equal("abc", result.Result["token"]);
            // The public call goes to "/api/public" with the payload under "data" and "activate"
            // in the "header" part of the envelope.
            var request = _server.Requests.Single();
            Assert.Equal("/api/public", request.Path);
            Assert.Equal("1234", (string)request.Body["data"]["code"]);
            Assert.Contains("activate", request.Body["header"].ToString());
        }

        [Theory]
        [InlineData(400, "invalid_code")]
        [InlineData(401, "invalid_credentials")]
        public async Task PublicApi_ReturnsTheServerMessageOfARejectedStatusWithoutLogout(long code, string message)
        {
            Serve(_ => LoopbackServer.Envelope(code, message));

            var result = await PublicApi().TryPostAsync(new { }, "auth", "login");

            // A rejected envelope's message becomes the ErrorKey. No logout is asserted here,
            // since the public API has no hub.
            Assert.Equal((false, message), (result.OperationSucceeded, result.ErrorKey));
        }

        [Fact]
        public async Task PublicApi_GivesAnEmptyErrorKeyOnHttpError()
        {
            Serve(_ => 500);

            var result = await PublicApi().TryPostAsync(new { }, "auth", "login");

            // On an HTTP error the public API leaves ErrorKey empty, while the private API uses a
            // fixed key.
            Assert.Equal((false, ""), (result.OperationSucceeded, result.ErrorKey));
        }

        [Theory]
        [InlineData("invalid_credentials", LogoutType.InvalidCredentials)]
        [InlineData("invalid_activation", LogoutType.InvalidActivation)]
        public async Task PrivateApi_LogsOutOnUnauthorized(string message, LogoutType logout)
        {
            // An Unauthorized envelope triggers one auto-logout, whose type follows the message.
            Serve(_ => LoopbackServer.Envelope((long)ResponseStatus.Unauthorized, message));

            var result = await PrivateApi().TryPostAsync(new { }, "orders", "save_order");

            Assert.Equal((false, message), (result.OperationSucceeded, result.ErrorKey));
            Assert.Equal(new[] { logout }, _logouts);
            var request = _server.Requests.Single();
            // The private call goes to "/api/private" and sends the token in
            // SettingUriData.SecureHeader.
            Assert.Equal(("/api/private", Jwt), (request.Path, request.Token));
        }

        [Fact]
        public async Task PrivateApi_ReturnsOtherRejectionsWithoutLogout()
        {
            Serve(_ => LoopbackServer.Envelope(409, "order_closed"));

            var result = await PrivateApi().TryPostAsync<object, Dictionary<string, string>>(new { }, "orders", "save_order");

            Assert.Equal((false, "order_closed"), (result.OperationSucceeded, result.ErrorKey));
            Assert.Empty(_logouts);
        }

        [Fact]
        public async Task PrivateApi_ReportsHttpErrorsWithItsFixedKeyAndQueuesNothing()
        {
            Serve(_ => 500);

            // Plain TryPostAsync does not queue on failure; only the WithOffline variant below
            // does.
            var result = await PrivateApi().TryPostAsync(new { }, "orders", "save_order");

            Assert.Equal((false, "internet_or_server_error"), (result.OperationSucceeded, result.ErrorKey));
            Assert.Empty(_logouts);
            Assert.Empty(await Queue.GetOfflineCommands());
        }

        [Fact]
        public async Task PrivateApiWithOffline_QueuesTheRequestWhenTheConnectionDrops()
        {
            Serve(_ => null);

            var result = await PrivateApi().TryPostAsyncWithOffline(new Order { Id = "order-1" }, "orders", "save_order");

            Assert.Equal((false, ApiResult.Exception), (result.OperationSucceeded, result.ApiResult));
            var queued = (await Queue.GetOfflineCommands()).Single();
            // The queued command takes the order's Id, the command name, and priority 1, the same
            // as the priority factory gives save_order.
            Assert.Equal(("order-1", "save_order", 1), (queued.Id, queued.Command, queued.Priority));
        }

        [Fact]
        public async Task PrivateApiWithOffline_DoesNotQueueARejection()
        {
            Serve(_ => LoopbackServer.Envelope((long)ResponseStatus.Unauthorized, "invalid_activation"));

            var result = await PrivateApi().TryPostAsyncWithOffline(new Order { Id = "order-1" }, "orders", "save_order");

            // A rejection is a ServerError, not an Exception. It still logs out and is not queued,
            // since the server did answer.
            Assert.Equal((false, ApiResult.ServerError, "invalid_activation"), (result.OperationSucceeded, result.ApiResult, result.ErrorKey));
            Assert.Equal(new[] { LogoutType.InvalidActivation }, _logouts);
            Assert.Empty(await Queue.GetOfflineCommands());
        }

        [Fact]
        public async Task OfflineSync_SendsInOrderDropsRejectedCommandsAndStopsAtTheFirstTransportFailure()
        {
            // Answers by message_id: the patient succeeds, the order is rejected with 409, and
            // anything else gets a reset.
            Serve(body => (string)body["message_id"] switch
            {
                "patient" => LoopbackServer.Envelope(200, "ok"),
                "order" => LoopbackServer.Envelope(409, "duplicate"),
                _ => null
            });
            var queue = Queue;
            // Added in an order that ignores dependencies; the queue replays them by priority as
            // patient, order, link, close.
            await queue.AddOfflineCommand(new ServerRequest("callouts", "1", "close_callout", new { }, "close"));
            await queue.AddOfflineCommand(new ServerRequest("callouts", "1", "add_order_to_callout", new { }, "link"));
            await queue.AddOfflineCommand(new ServerRequest("orders", "1", "save_order", new { }, "order"));
            await queue.AddOfflineCommand(new ServerRequest("patients", "1", "save_partial_patient", new { }, "patient"));

            var synced = await new OfflineSyncService(queue, PrivateApi()).SyncOfflineData();

            Assert.False(synced);
            // The close command is never sent, because replay stops at the dropped connection on
            // link.
            Assert.Equal(new[] { "patient", "order", "link" }, _server.Requests.Select(x => (string)x.Body["message_id"]));
            // The successful patient and the rejected order are both removed. Link, which failed
            // in transport, and close, which was never tried, stay queued in order.
            Assert.Equal(new[] { "link", "close" }, (await queue.GetOfflineCommands()).Select(x => x.Id));
        }
    }
}
