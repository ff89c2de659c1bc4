/*
 * Wraps a REST client so that every GET and POST is first checked against the connectivity
 * service. When no connection is reported, the call returns an unsucceeded result with a fixed
 * message and NotFound status, and the REST client is never touched. Otherwise it awaits the REST
 * client's result and returns it unchanged. Each overload forwards exactly the arguments it was
 * given to the matching REST client overload, so defaults for missing headers, progress or
 * cancellation are left to that client. IsConnected is read once before the request, so a
 * connection lost during the request is reported by the REST client, not here.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    internal class HttpClientConnectivityService : IHttpClientConnectivityService
    {
        readonly IConnectivityService _connectivityService;
        readonly IRestClientService _restClientService;

        public HttpClientConnectivityService(IConnectivityService connectivityService, IRestClientService restClientService)
        {
            _connectivityService = connectivityService;
            _restClientService = restClientService;
        }

        public async Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url)
        {
            if (!_connectivityService.IsConnected)
            {
                // This offline result carries NotFound, the same status a server 404 would give. A
                // caller that looks only at the status cannot tell the two apart; the message is
                // what differs.
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.GetAsync<TResponse>(url);
        }

        public async Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url, Dictionary<string, string> headers)
        {
            if (!_connectivityService.IsConnected)
            {
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.GetAsync<TResponse>(url, headers);
        }

        public async Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url, Dictionary<string, string> headers, CancellationToken token)
        {
            if (!_connectivityService.IsConnected)
            {
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.GetAsync<TResponse>(url, headers, token);
        }

        public async Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url)
        {
            if (!_connectivityService.IsConnected)
            {
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.PostAsync<TRequest, TResponse>(data, url);
        }

        public async Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers)
        {
            if (!_connectivityService.IsConnected)
            {
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.PostAsync<TRequest, TResponse>(data, url, headers);
        }

        public async Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers, IProgress<ProgressCompleted> progress)
        {
            if (!_connectivityService.IsConnected)
            {
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.PostAsync<TRequest, TResponse>(data, url, headers, progress);
        }

        /// <summary>
        /// The cancellation token is not checked here and reaches only the REST client call. When
        /// offline, an already cancelled token still gets the connectivity failure rather than a
        /// cancellation.
        /// </summary>
        public async Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url,
            Dictionary<string, string> headers, IProgress<ProgressCompleted> progress, CancellationToken token)
        {
            if (!_connectivityService.IsConnected)
            {
                return TryHttpResult.Unsucceed<TResponse>("Please check your Internet conenction", HttpStatusCode.NotFound);
            }

            return await _restClientService.PostAsync<TRequest, TResponse>(data, url, headers, progress, token);
        }
    }
}
