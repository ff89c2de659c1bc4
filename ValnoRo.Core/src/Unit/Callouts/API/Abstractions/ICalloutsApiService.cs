/*
 * Declares the async API calls for callouts: one fetches updated callouts for a long timestamp,
 * and four change a callout, each taking its own data object and returning a CalloutResponse.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Callouts.DTO;

namespace ValnoRo.Core.Unit.Callouts.API.Abstractions
{
    public interface ICalloutsApiService
    {
        Task<TryApiResult<GetCalloutsResponse>> GetUpdatedCallouts(long timestamp);

        /// <summary>
        /// The four change calls return TryOfflineApiResult, while the fetch returns TryApiResult.
        /// </summary>
        Task<TryOfflineApiResult<CalloutResponse>> EditCalloutServices(EditCalloutData editCalloutData);
        Task<TryOfflineApiResult<CalloutResponse>> AddOrderToCallout(AddOrderToCalloutData addOrderToCalloutData);
        Task<TryOfflineApiResult<CalloutResponse>> DeleteOrderFromCallout(DeleteOrderFromCalloutData deleteOrderFromCalloutData);
     
        Task<TryOfflineApiResult<CalloutResponse>> CloseCallout(CloseCalloutData closeCalloutData);
    }
}
