/*
 * HTTP POST calls that send a typed body to a URL and return a typed tried HTTP result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    interface IRestPostClientService
    {
        /// <summary>
        /// Fullest overload: headers, a progress reporter of ProgressCompleted values, and a
        /// cancellation token.
        /// </summary>
        Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers, IProgress<ProgressCompleted> progress, CancellationToken token);
        /// <summary>
        /// Each shorter overload drops the last remaining option: here the token, below the
        /// progress reporter, then the headers.
        /// </summary>
        Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers, IProgress<ProgressCompleted> progress);
        Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers);
        Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url);
    }
}
