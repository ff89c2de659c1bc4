/*
 * Extends the REST API contract with posts whose results are offline-aware tried results.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.OfflineData.Models;

namespace ValnoRo.Core.Unit.Network.Rest.Interfaces
{
    public interface IPrivateRestApiService : IRestApiService
    {
        /// <summary>
        /// Posts a ServerRequest that is already built and returns its ServerStatus.
        /// </summary>
        Task<TryOfflineApiResult<ServerStatus>> TryPostAsyncOfflineCommand(ServerRequest request);
        /// <summary>
        /// Requests must implement IOfflineObject, so each one carries a settable string Id.
        /// </summary>
        Task<TryOfflineApiResult<ResponseStatus>> TryPostAsyncWithOffline<TRequest>(TRequest request, string type, string command, string apiVersion = "") where TRequest : IOfflineObject;
        /// <summary>
        /// As in the base contract, TResponse must be a reference type.
        /// </summary>
        Task<TryOfflineApiResult<TResponse>> TryPostAsyncWithOffline<TRequest, TResponse>(TRequest request, string type, string command, string apiVersion = "") where TRequest : IOfflineObject where TResponse : class;
    }
}
