/*
 * Posts a typed request to a module and command, with an optional API version, and returns a tried
 * API result.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    public interface IRestApiService
    {
        string ApiVersion { get; }

        /// <summary>
        /// TResponse must be a reference type.
        /// </summary>
        Task<TryApiResult<TResponse>> TryPostAsync<TRequest, TResponse>(TRequest data, string module, string command, string apiVersion = "") where TResponse : class;
        /// <summary>
        /// Overload with no response type: the result carries only a ResponseStatus.
        /// </summary>
        Task<TryApiResult<ResponseStatus>> TryPostAsync<TRequest>(TRequest request, string type, string command, string apiVersion = "");
    }
}
