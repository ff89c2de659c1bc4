/*
 * Sends authenticated POST requests. Each call first asks the token service for a usable token. It
 * then passes the data, URL and headers built from the current token to the connectivity service,
 * and reduces the outcome to a plain success or failure result. The two shorter overloads supply a
 * null progress reporter and CancellationToken.None, then forward to the full overload. If either
 * the token step or the post fails, the result is unsucceeded and carries no response, so the
 * post's HTTP status and message are not passed on.
 */
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Extensions;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    internal class HttpAuthRestService : IHttpAuthRestService
    {
        readonly IHttpClientConnectivityService _httpClientConnectivityService;
        readonly ITokenService _tokenService;

        public HttpAuthRestService(ITokenService tokenService, IHttpClientConnectivityService httpClientConnectivityService)
        {
            _tokenService = tokenService;
            _httpClientConnectivityService = httpClientConnectivityService;
        }

        public Task<TryResult<TResponse>> TryPostAsync<TRequest, TResponse>(TRequest data, string url) where TResponse : class
        {
            return TryPostAsync<TRequest, TResponse>(data, url, null);
        }

        public Task<TryResult<TResponse>> TryPostAsync<TRequest, TResponse>(TRequest data, string url,
            System.IProgress<ProgressCompleted> progress) where TResponse : class
        {
            return TryPostAsync<TRequest, TResponse>(data, url, progress, CancellationToken.None);
        }

        public async Task<TryResult<TResponse>> TryPostAsync<TRequest, TResponse>(TRequest data, string url,
            System.IProgress<ProgressCompleted> progress, CancellationToken token) where TResponse : class
        {
            // A refresh is requested before every post. RefreshToken returns the cached token at
            // once while it is still valid, so a network login happens only when the token is
            // missing or no longer valid.
            var refreshTokenResult = await HandleUnauthorize().ConfigureAwait(false);

            if (!refreshTokenResult.OperationSucceeded)
            {
                return TryResult.Unsucceed<TResponse>();
            }

            // JWToken is read after the refresh has succeeded, so the headers come from the token
            // that the refresh just set or confirmed.
            var postResult = await _httpClientConnectivityService.PostAsync<TRequest, TResponse>(data, url, _tokenService.JWToken.GetServerHeaders(), progress, token).ConfigureAwait(false);

            if (!postResult.OperationSucceeded)
            {
                return TryResult.Unsucceed<TResponse>();
            }

            return TryResult.Create(true, postResult.Result);
        }

        private Task<TryResult<JWToken>> HandleUnauthorize()
        {
            return _tokenService.RefreshToken();
        }
    }
}
