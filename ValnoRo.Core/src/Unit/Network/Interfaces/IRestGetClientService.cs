/*
 * HTTP GET calls that return a typed tried HTTP result, with overloads that drop first the
 * cancellation token and then the headers.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    interface IRestGetClientService
    {
        Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url, Dictionary<string, string> headers, CancellationToken token);
        Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url, Dictionary<string, string> headers);
        Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url);
    }
}
