/*
 * Wraps the callout endpoints of the private REST service: one fetches updated callouts for a
 * timestamp, and four change a callout by editing its services, removing or adding an order, or
 * closing it. The four changing calls go through TryPostAsyncWithOffline and return
 * TryOfflineApiResult, while the fetch uses plain TryPostAsync. Every call passes the same "404"
 * string and its command's Name.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Callouts.API.Abstractions;
using ValnoRo.Core.Unit.Callouts.DTO;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

namespace ValnoRo.Core.Unit.Callouts.API.Services
{
    public class CalloutsApiService : ICalloutsApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public CalloutsApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        /// <summary>
        /// The timestamp is wrapped in a GetCalloutsData body, and the REST service's task is
        /// returned without awaiting, so the caller receives it directly.
        /// </summary>
        public Task<TryApiResult<GetCalloutsResponse>> GetUpdatedCallouts(long timestamp)
        {
            return _privateRestApiService
                .TryPostAsync<GetCalloutsData, GetCalloutsResponse>(
                    new GetCalloutsData(timestamp),
                    "404",
                    CalloutsApiCommand.GetUpdatedCallouts.Name);
        }

        /// <summary>
        /// The result type is TryOfflineApiResult rather than TryApiResult, so moving a call
        /// between this and the plain variant changes what callers must handle.
        /// </summary>
        public Task<TryOfflineApiResult<CalloutResponse>> EditCalloutServices(EditCalloutData editCalloutData)
        {
            return _privateRestApiService.TryPostAsyncWithOffline<EditCalloutData, CalloutResponse>(editCalloutData,
                "404", CalloutsApiCommand.EditCalloutServices.Name);
        }

        public Task<TryOfflineApiResult<CalloutResponse>> DeleteOrderFromCallout(DeleteOrderFromCalloutData deleteOrderFromCalloutData)
        {
            return _privateRestApiService.TryPostAsyncWithOffline<DeleteOrderFromCalloutData, CalloutResponse>(deleteOrderFromCalloutData,
                "404", CalloutsApiCommand.DeleteOrderFromCallout.Name);
        }

        public Task<TryOfflineApiResult<CalloutResponse>> AddOrderToCallout(AddOrderToCalloutData addOrderToCalloutData)
        {
            return _privateRestApiService.TryPostAsyncWithOffline<AddOrderToCalloutData, CalloutResponse>(addOrderToCalloutData,
                "404", CalloutsApiCommand.AddOrderToCallout.Name);
        }

        /// <summary>
        /// As in the other changing calls, the body is passed through as given; only the command
        /// name and the fixed code string are added here.
        /// </summary>
        public Task<TryOfflineApiResult<CalloutResponse>> CloseCallout(CloseCalloutData closeCalloutData)
        {
            return _privateRestApiService.TryPostAsyncWithOffline<CloseCalloutData, CalloutResponse>(closeCalloutData,
                "404", CalloutsApiCommand.CloseCallout.Name);
        }
    }
}
