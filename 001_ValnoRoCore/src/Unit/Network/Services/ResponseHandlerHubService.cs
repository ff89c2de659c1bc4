using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Network.Extensions;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// Queues pushed messages and hands each to the handler found for its command on a background
    /// loop.
    /// </summary>
    internal class ResponseHandlerHubService : INotificationObserver, IResponseHandlerHubService
    {
        readonly ILoggerService _loggerService;
        readonly IHandlerLocatorService _handlerLocatorService;
        readonly BlockingCollection<ServerResponseData> _messageQueue = new BlockingCollection<ServerResponseData>();

        /// <summary>
        /// Starts as true because the constructor already launches the loop.
        /// </summary>
        public bool IsProccessing { get; private set; } = true;

        public ResponseHandlerHubService(ILoggerService iLoggerService, IHandlerLocatorService iHandlerLocatorService)
        {
            _loggerService = iLoggerService;
            _handlerLocatorService = iHandlerLocatorService;
            Run();
        }

        public void Stop()
        {
            if (IsProccessing)
            {
                IsProccessing = !IsProccessing;
            }
        }

        public void Start()
        {
            if (!IsProccessing)
            {
                IsProccessing = !IsProccessing;
                // Starting again launches another loop over the same queue.
                Run();
            }
        }

        public void MessageReceived(ServerResponseData message)
        {
            try
            {
                // Add throws once the collection is marked complete; that is logged, not rethrown.
                _messageQueue.Add(message);
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception);
            }
        }

        public Task Run()
        {
            return Task.Run(() =>
            {
                // Take blocks until a message arrives, so this loop holds a pool thread for its
                // lifetime. The flag is not read here, so Stop does not end it.
                while (!_messageQueue.IsCompleted)
                {
                    var serverResponse = _messageQueue.Take();

                    try
                    {
                        // Not awaited: handler exceptions thrown after the first await are not
                        // caught here, and handlers may run concurrently.
                        HandleMessageResponse(serverResponse);
                    }
                    catch (Exception e)
                    {
                        _loggerService.LogException(e);
                    }
                }
            });
        }

        private async Task HandleMessageResponse(ServerResponseData messageResponse)
        {
            if (messageResponse == null)
            {
                return;
            }

            // Replies to our own requests are skipped; only server-initiated messages reach
            // handlers.
            if (messageResponse.IsResponse())
            {
                return;
            }

            var handler = _handlerLocatorService.Resolve(messageResponse.Command);

            if (handler != null)
            {
                await handler.HandleMessageAsync(messageResponse);
            }
        }
    }
}
