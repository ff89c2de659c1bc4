/*
 * Wraps one AsyncWebSocket connection. It opens the socket with a JWT cookie, sends text, forwards
 * incoming messages to the message broker, and publishes status changes through the internal
 * notification hub. A one-slot semaphore serializes OpenAsync and CloseAsync. The first OpenAsync
 * starts a background loop that calls OpenAsync again after every reconnect interval. OnClose also
 * reopens at once unless the close was requested, so the socket keeps reconnecting until
 * CloseAsync stops the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Attributes;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using MvvmCross;
using WebSocketSharp;
using WebSocketSharp.Net;

namespace ValnoRo.Core.Unit.Network.Services
{
    [OwnSingleton]
    internal sealed class SocketAdapterService : ISocketAdapterService, IDisposable
    {
        SocketStatus _socketStatus;
        /// <summary>
        /// One slot means only one open or close runs at a time; Reconnect, OnClose and
        /// SendMessageAsync all go through OpenAsync and queue here.
        /// </summary>
        readonly SemaphoreSlim _blocker = new SemaphoreSlim(1, 1);
        readonly IConnectivityService _connectivityService;
        readonly ILoggerService _loggerService;
        readonly ITokenService _tokenService;
        readonly IMessageBrokerService _messageBroker;
        readonly IInternalNotificationHubService _internalNotificationHubService;
        bool _isReconnectScheduled;
        CancellationTokenSource _cancellationTokenSource;

        public string SocketVersion { get; } = "1";
        /// <summary>
        /// Static, so the socket belongs to the type, and each constructed instance replaces it and
        /// attaches its own handlers.
        /// </summary>
        static AsyncWebSocket _webSocket;

        public SocketAdapterService(
            ITokenService tokenService,
            IConnectivityService connectivityService,
            ILoggerService loggerService,
            IMessageBrokerService messageBroker,
            IInternalNotificationHubService internalNotificationHubService)
        {
            _tokenService = tokenService;
            _connectivityService = connectivityService;
            _loggerService = loggerService;
            _messageBroker = messageBroker;
            _internalNotificationHubService = internalNotificationHubService;
            _webSocket = new AsyncWebSocket(SettingUriData.WebSocketUri);
            _webSocket.OnMessage += OnMessageReceived;
            _webSocket.OnError += OnError;
            _webSocket.OnClose += OnClose;
        }

        public SocketStatus SocketStatus
        {
            get => _socketStatus;
            private set
            {
                // Notifies only on real changes, so repeated Disconnected assignments during
                // retries publish one event.
                if (_socketStatus == value)
                {
                    return;
                }

                _socketStatus = value;
                _internalNotificationHubService.SocketChanged(value);
            }
        }

        TimeSpan _reconnectTimeout = TimeSpan.FromSeconds(AppSettings.DefaultReconnectTimeoutInSeconds);

        void StartScheduler()
        {
            // Prevents a second loop: OpenAsync calls this on every invocation, including the
            // calls made from the loop itself.
            if (_isReconnectScheduled)
            {
                return;
            }

            _isReconnectScheduled = true;
            _cancellationTokenSource = new CancellationTokenSource();
            Task.Run(() => Reconnect(_cancellationTokenSource.Token));
        }

        void StopScheduler()
        {
            if (!_isReconnectScheduled)
            {
                return;
            }

            // Cancel ends the pending Task.Delay in the running loop; clearing the flag lets a
            // later OpenAsync start a fresh loop with a new token source.
            _cancellationTokenSource?.Cancel(false);
            _isReconnectScheduled = false;
        }

        private async Task Reconnect(CancellationToken cancellationToken)
        {
            while (true)
            {
                try
                {
                    // Each pass opens if needed, then waits; when the socket is already open,
                    // OpenAsync only rechecks connectivity and returns true.
                    await OpenAsync();
                    await Task.Delay(_reconnectTimeout, cancellationToken);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Task.Delay throws when the token is cancelled, so a stop normally ends the
                    // loop here; any other exception is reported and the next pass starts without
                    // waiting.
                    Mvx.Resolve<IExceptionHandlerService>().HandleExceptionWithoutNotify(ex);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
        }

        public bool IsOpened
        {
            get { return _webSocket.ReadyState == WebSocketState.Open; }
        }

        public async Task<bool> SendMessageAsync(string message)
        {
            // Without network this fails fast without touching the socket, so a GetResponseAsync
            // caller gets an immediate unsuccessful result.
            if (!_connectivityService.IsConnected)
            {
                return false;
            }

            // Sending opens the socket on demand; false here covers missing connectivity, a failed
            // token refresh, a failed connect or an exception.
            var isOpen = await OpenAsync().ConfigureAwait(false);
            if (!isOpen)
            {
                return false;
            }

            return await _webSocket.SendAsync(message).ConfigureAwait(false);
        }

        private async void OnClose(object sender, CloseEventArgs e)
        {
            // A close started by CloseAsync has status Disconnecting and is not reopened; any
            // other close reconnects immediately.
            if (SocketStatus != SocketStatus.Disconnecting)
            {
                await OpenAsync().ConfigureAwait(false);
            }
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            // Errors only mark the socket disconnected; reopening is left to OnClose or the
            // reconnect loop.
            SocketStatus = SocketStatus.Disconnected;
        }

        private void OnMessageReceived(object sender, MessageEventArgs e)
        {
            NotifyObservers(e.Data);
        }

        public async Task<bool> OpenAsync()
        {
            await _blocker.WaitAsync().ConfigureAwait(false);
            try
            {
                // Starting the scheduler before any check means every open attempt, even one that
                // fails below, leaves the reconnect loop running.
                StartScheduler();
                if (!_connectivityService.IsConnected)
                {
                    SocketStatus = SocketStatus.Disconnected;
                    return false;
                }

                if (!IsOpened)
                {
                    SocketStatus = SocketStatus.Connecting;
                    // A missing or invalid token is refreshed before connecting because the token
                    // travels as a cookie on the handshake; if the refresh fails, the open gives
                    // up.
                    if (_tokenService.JWToken == null || !_tokenService.JWToken.IsValid)
                    {
                        var refreshResult = await _tokenService.RefreshToken().ConfigureAwait(false);
                        if (!refreshResult.OperationSucceeded)
                        {
                            SocketStatus = SocketStatus.Disconnected;
                            return false;
                        }
                    }

                    _webSocket.SetCookie(new Cookie(SettingUriData.SecureHeader, _tokenService.JWToken.Token));
                    var isOpen = await _webSocket.ConnectAsync();
                    if (!isOpen)
                    {
                        SocketStatus = SocketStatus.Disconnected;
                        return false;
                    }

                    SocketStatus = SocketStatus.Connected;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into false; the finally block releases the
                // semaphore on every return path, including the early returns.
                _loggerService.LogException(e);
                SocketStatus = SocketStatus.Disconnected;
                return false;
            }
            finally
            {
                _blocker.Release();
            }

            // Also reached when the socket was already open, since that whole branch is skipped.
            return true;
        }

        public async Task CloseAsync()
        {
            await _blocker.WaitAsync();
            try
            {
                if (IsOpened)
                {
                    // Disconnecting is set before closing so OnClose does not reopen the socket.
                    SocketStatus = SocketStatus.Disconnecting;
                    await _webSocket.CloseAsync().ConfigureAwait(false);
                    SocketStatus = SocketStatus.Disconnected;
                }
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception);
                SocketStatus = SocketStatus.Disconnected;
            }
            finally
            {
                // The reconnect loop stops even when the socket was not open or closing threw.
                StopScheduler();
                _blocker.Release();
            }
        }

        void NotifyObservers(string message)
        {
            _messageBroker.ProcessMessage(message);
        }

        public void Dispose()
        {
            // Only detaches this instance's handlers from the static socket.
            _webSocket.OnMessage -= OnMessageReceived;
            _webSocket.OnError -= OnError;
            _webSocket.OnClose -= OnClose;
        }
    }
}
