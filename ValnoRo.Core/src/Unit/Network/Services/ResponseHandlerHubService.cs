/*
 * Queues incoming server messages and handles them one at a time on a background loop, looking up
 * a handler for each message's command. MessageReceived, called as an observer, only adds the
 * message to a blocking queue, so its caller never waits for handling. The constructor starts the
 * loop at once. Stop cancels the current loop's token. Start, after a Stop, creates a fresh token
 * source and starts a new loop over the same queue, so messages that arrived while stopped are
 * handled then. Messages that are null, that IsResponse marks as responses, or whose command
 * resolves to no handler are skipped.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Network.Extensions;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    internal class ResponseHandlerHubService : INotificationObserver, IResponseHandlerHubService
    {
        readonly ILoggerService _loggerService;
        readonly IHandlerLocatorService _handlerLocatorService;
        /// <summary>
        /// An unbounded queue shared by MessageReceived and every loop that Run starts. It is never
        /// marked complete here, so the IsCompleted check in Run stays false and only cancellation
        /// ends a loop.
        /// </summary>
        readonly BlockingCollection<ServerResponseData> _messageQueue = new BlockingCollection<ServerResponseData>();
        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Starts as true because the constructor runs the loop. Start and Stop each act only when
        /// the flag differs from the state they set, so repeated calls do nothing.
        /// </summary>
        public bool IsProcessing { get; private set; } = true;

        public ResponseHandlerHubService(ILoggerService loggerService, IHandlerLocatorService handlerLocatorService)
        {
            _loggerService = loggerService;
            _handlerLocatorService = handlerLocatorService;
            Run();
        }

        public void Stop()
        {
            if (IsProcessing)
            {
                IsProcessing = !IsProcessing;
                _cancellationTokenSource.Cancel();
            }
        }

        public void Start()
        {
            if (!IsProcessing)
            {
                IsProcessing = !IsProcessing;
                // Starting again launches a new loop over the same queue; the stopped one has ended
                // or ends at its next Take.
                _cancellationTokenSource = new CancellationTokenSource();
                Run();
            }
        }

        public void MessageReceived(ServerResponseData message)
        {
            try
            {
                _messageQueue.Add(message);
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception);
            }
        }

        public Task Run()
        {
            // The token is captured once, so a loop keeps the token of the source that was current
            // when it started, even after Start replaces the source.
            var cancellationToken = _cancellationTokenSource.Token;
            return Task.Run(async () =>
            {
                // Take blocks until a message arrives, so this loop holds a pool thread for its
                // lifetime. Stop cancels the token, which ends the loop at Take.
                while (!_messageQueue.IsCompleted)
                {
                    // When the token is cancelled, Take throws OperationCanceledException. That
                    // call sits outside the try, so cancellation ends the loop instead of being
                    // logged.
                    var serverResponse = _messageQueue.Take(cancellationToken);

                    try
                    {
                        // Awaited, so handler exceptions are caught here and messages are handled
                        // one at a time.
                        await HandleMessageResponse(serverResponse);
                    }
                    catch (Exception e)
                    {
                        _loggerService.LogException(e);
                    }
                }
            }, cancellationToken);
        }

        private async Task HandleMessageResponse(ServerResponseData messageResponse)
        {
            if (messageResponse == null)
            {
                return;
            }

            if (messageResponse.IsResponse())
            {
                return;
            }

            // Commands with no registered handler resolve to null, and those messages are dropped
            // without logging.
            var handler = _handlerLocatorService.Resolve(messageResponse.Command);

            if (handler != null)
            {
                await handler.HandleMessageAsync(messageResponse);
            }
        }
    }
}
