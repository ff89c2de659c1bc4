using System;
using System.Threading.Tasks;
using WebSocketSharp;
using WebSocketSharp.Net;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// WebSocketSharp client whose connect, send and close can be awaited and tell whether they
    /// worked.
    /// </summary>
    internal sealed class AsyncWebSocket
    {
        readonly WebSocket _webSocket;

        public AsyncWebSocket(string url)
        {
            _webSocket = new WebSocket(url);
        }

        public event EventHandler<MessageEventArgs> OnMessage
        {
            add => _webSocket.OnMessage += value;
            remove => _webSocket.OnMessage -= value;
        }

        public event EventHandler<ErrorEventArgs> OnError
        {
            add => _webSocket.OnError += value;
            remove => _webSocket.OnError -= value;
        }

        public event EventHandler<CloseEventArgs> OnClose
        {
            add => _webSocket.OnClose += value;
            remove => _webSocket.OnClose -= value;
        }

        public WebSocketState ReadyState => _webSocket.ReadyState;

        public void SetCookie(Cookie cookie)
        {
            _webSocket.SetCookie(cookie);
        }

        /// <summary>
        /// Connects on a pool thread; true when the socket is open afterwards.
        /// </summary>
        public Task<bool> ConnectAsync()
        {
            return Task.Run(() =>
            {
                _webSocket.Connect();
                return _webSocket.ReadyState == WebSocketState.Open;
            });
        }

        /// <summary>
        /// False at once when the socket is not open; otherwise completes when the send is done.
        /// </summary>
        public Task<bool> SendAsync(string message)
        {
            if (_webSocket.ReadyState != WebSocketState.Open)
            {
                return Task.FromResult(false);
            }

            return Task.Run(() =>
            {
                _webSocket.Send(message);
                return true;
            });
        }

        public Task CloseAsync()
        {
            return Task.Run(() => _webSocket.Close());
        }
    }
}
