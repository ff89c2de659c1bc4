/*
 * Turns socket messaging into an awaitable request/response call. GetResponseAsync takes a
 * semaphore slot, registers a TaskHolder under the request's Uuid, and serializes and sends the
 * request. It then awaits the holder's completion source. MessageReceived completes the matching
 * entry with the reply, and a per-request cancellation timer completes it with
 * UnsuccedResponse.Instance. RemoveCanceledTasks sweeps timed-out entries still queued before each
 * new request. All removal paths share the dictionary and the semaphore, and only the path that
 * wins TryRemove disposes the timer pieces and releases the slot.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Attributes;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// Matches socket replies to pending requests by request Uuid and caps in-flight requests with
    /// a semaphore; each pending entry is removed exactly once, by reply, timeout, failed send or
    /// sweep.
    /// </summary>
    public class ServerRequestQueueService : ISynchronizationWorkerService, IServerRequestQueueService,
        INotificationObserver
    {
        readonly ConcurrentDictionary<string, TaskHolder> _serverRequestQueue;
        readonly ISocketAdapterService _socketAdapterService;
        readonly SemaphoreSlim _semaphore;
        /// <summary>
        /// Used when the caller passes no timeout; default(TimeSpan) is TimeSpan.Zero, so an
        /// explicit zero also selects these five days.
        /// </summary>
        readonly TimeSpan defaultRequestTimeout = TimeSpan.FromDays(5);

        public ServerRequestQueueService(ISocketAdapterService socketAdapterService)
        {
            // At most 12 requests can await replies at once; a 13th caller waits in WaitAsync
            // until some removal path releases a slot.
            int initialSemaphoreSize = 12;
            _semaphore = new SemaphoreSlim(initialSemaphoreSize, initialSemaphoreSize);
            // Concurrency level only sizes the dictionary's internal locking; on 4 processors it
            // is 8, and the initial capacity reuses 12 to match the request cap.
            var concurrencyLevel = Environment.ProcessorCount * 2;
            _serverRequestQueue = new ConcurrentDictionary<string, TaskHolder>(concurrencyLevel, initialSemaphoreSize);
            _socketAdapterService = socketAdapterService;
        }

        public async Task<ServerResponseData> GetResponseAsync(ServerRequest serverRequest,
            TimeSpan timeOut = default(TimeSpan))
        {
            // Sweeping first returns the slots of entries whose timeout has passed but which are
            // still queued, before this call blocks on the semaphore.
            RemoveCanceledTasks();
            await _semaphore.WaitAsync();
            var tcs = new TaskCompletionSource<ServerResponseData>();
            CancellationTokenSource cts = new CancellationTokenSource(timeOut == default(TimeSpan)
                ? defaultRequestTimeout
                : timeOut);
            // When the timer fires, the callback removes this entry and completes the caller with
            // the unsuccessful response; with a 30-second timeout and no reply, the call returns
            // UnsuccedResponse.Instance after about 30 seconds.
            var ctr = cts.Token.Register(() => { RemoveMessageOrderByTimeout(serverRequest.Uuid); });
            var scheduledTask = new TaskHolder(tcs, cts, ctr);
            // The entry is added before sending so a reply that arrives right after the send can
            // already be found by Uuid.
            _serverRequestQueue.TryAdd(serverRequest.Uuid, scheduledTask);
            // Null properties are left out of the JSON sent over the socket.
            var json = JsonConvert.SerializeObject(serverRequest,
                new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
            // A failed send completes the request at once with the unsuccessful response.
            if (!await _socketAdapterService.SendMessageAsync(json))
            {
                RemoveMessageOrderByTimeout(serverRequest.Uuid);
            }
            // This is the caller's only wait; whichever removal path takes the entry sets the
            // result, and TrySetResult ignores any later attempt.
            return await tcs.Task;
        }


        public void MessageReceived(ServerResponseData response)
        {
            // Replies are matched by OriginUuid; a reply whose OriginUuid equals no queued Uuid,
            // such as one for a request that already timed out, finds nothing and is dropped.
            RemoveMessageOrder(response);
        }

        private void RemoveMessageOrderByTimeout(string requestId)
        {
            if (string.IsNullOrEmpty(requestId))
            {
                return;
            }

            TaskHolder taskHolder;
            if (!_serverRequestQueue.TryRemove(requestId, out taskHolder))
            {
                return;
            }

            // The registration and timer belong to this entry alone, so they are disposed here;
            // Release returns the slot taken by WaitAsync in GetResponseAsync.
            taskHolder.CTR.Dispose();
            taskHolder.CTS.Dispose();
            taskHolder.TCS.TrySetResult(UnsuccedResponse.Instance);
            _semaphore.Release();
        }

        private void RemoveMessageOrder(ServerResponseData response)
        {
            if (response == null)
            {
                return;
            }

            TaskHolder taskHolder;
            if (!_serverRequestQueue.TryRemove(response.OriginUuid, out taskHolder))
            {
                return;
            }

            taskHolder.CTR.Dispose();
            taskHolder.CTS.Dispose();
            taskHolder.TCS.TrySetResult(response);
            _semaphore.Release();
        }

        /// <summary>
        /// Keys are collected first and removed afterwards, not during enumeration; TryRemove can
        /// still fail if a reply or timeout callback took the entry meanwhile, and that path has
        /// then already released the slot.
        /// </summary>
        private void RemoveCanceledTasks()
        {
            var canceledRequestIds = new List<string>();
            foreach (var item in _serverRequestQueue)
            {
                if (item.Value.CTS.Token.IsCancellationRequested)
                {
                    canceledRequestIds.Add(item.Key);
                }
            }

            TaskHolder taskHolder;
            foreach (var key in canceledRequestIds)
            {
                if (!_serverRequestQueue.TryRemove(key, out taskHolder))
                {
                    continue;
                }

                taskHolder.CTR.Dispose();
                taskHolder.CTS.Dispose();
                taskHolder.TCS.TrySetResult(UnsuccedResponse.Instance);
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Groups the three objects of one pending request so any removal path can complete and
        /// dispose them together.
        /// </summary>
        private struct TaskHolder
        {
            public TaskCompletionSource<ServerResponseData> TCS { get; private set; }
            public CancellationTokenSource CTS { get; private set; }
            public CancellationTokenRegistration CTR { get; private set; }

            public TaskHolder(TaskCompletionSource<ServerResponseData> tcs,
                CancellationTokenSource cts,
                CancellationTokenRegistration ctr)
            {
                TCS = tcs;
                CTS = cts;
                CTR = ctr;
            }
        }
    }
}
