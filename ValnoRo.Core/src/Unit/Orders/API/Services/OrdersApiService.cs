/*
 * Each method builds a payload, or passes the Order itself, and hands it with the Authorized
 * status string and a command name to the injected private REST service, returning that task
 * unawaited. Fetches use TryPostAsync and return TryApiResult, while writes use
 * TryPostAsyncWithOffline and return TryOfflineApiResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using Newtonsoft.Json;
using ValnoRo.Core.Unit.Orders.API.Abstractions;
using ValnoRo.Core.Unit.Orders.DTO;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.API.Services
{
    /// <summary>
    /// Posts order commands under the authorized status; saving, proceeding, deleting and barcode
    /// updates go through the offline-capable call, so they are queued when the server cannot be
    /// reached.
    /// </summary>
    public class OrdersApiService : IOrdersApiService
    {
        /// <summary>
        /// The only field, shared by every method, so the class keeps no data between calls.
        /// </summary>
        private readonly IPrivateRestApiService _privateRestApiService;

        public OrdersApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        /// <summary>
        /// Read-only fetches are not queued offline, since a stale result is of no use later.
        /// </summary>
        public Task<TryApiResult<GetOrdersResponse>> GetUpdatedOrders(long updatedTimestamp)
        {
            var data = new GetUpdatedOrdersData(updatedTimestamp);

            // The command name picks the server operation, and every method passes the same
            // Authorized status string.
            return _privateRestApiService.TryPostAsync<GetUpdatedOrdersData, GetOrdersResponse>(
                data, ResponseStatus.Authorized.ToString(), OrderApiCommand.GetUpdatedOrders.Name);
        }

        public Task<TryOfflineApiResult<AddOrderResponse>> SaveOrder(Order order)
        {
            // The Order is sent as the payload itself, with no wrapper object, unlike delete and
            // barcode updates.
            return _privateRestApiService.TryPostAsyncWithOffline<Order,AddOrderResponse >(
                order, ResponseStatus.Authorized.ToString(), OrderApiCommand.SaveOrder.Name);
        }

        public Task<TryOfflineApiResult<AddOrderResponse>> ProceedOrder(Order order)
        {
            return _privateRestApiService.TryPostAsyncWithOffline<Order, AddOrderResponse>(
                order, ResponseStatus.Authorized.ToString(), OrderApiCommand.ProceedOrder.Name);
        }

        /// <summary>
        /// Has no response body, only the resulting status.
        /// </summary>
        public Task<TryOfflineApiResult<ResponseStatus>> DeleteOrder(string orderId)
        {
            // The overload with one type argument is used because there is no response type, so
            // the result carries a ResponseStatus.
            return _privateRestApiService.TryPostAsyncWithOffline<DeleteOrdersData>(
                new DeleteOrdersData(orderId), ResponseStatus.Authorized.ToString(), OrderApiCommand.DeleteOrder.Name);
        }

        public Task<TryOfflineApiResult<AddOrderResponse>> UpdateOrderBarcode(string orderId, long barcode)
        {
            // The order id and new barcode travel together in one payload object, and the reply
            // has the same type as a save.
            return _privateRestApiService.TryPostAsyncWithOffline<UpdateOrderBarcodeData, AddOrderResponse>(
                new UpdateOrderBarcodeData(orderId, barcode), ResponseStatus.Authorized.ToString(), OrderApiCommand.UpdateOrderBarcode.Name);
        }

        public Task<TryApiResult<GetPreanalyticsResponse>> GetPreanalytics(string departmentId, List<string> serviceCodes)
        {
            var data = new GetPreanalyticsData(departmentId, serviceCodes);

            // Posts through the plain TryPostAsync, like GetUpdatedOrders, so the result is a
            // TryApiResult and not the offline variant.
            return _privateRestApiService.TryPostAsync<GetPreanalyticsData, GetPreanalyticsResponse>(
                data, ResponseStatus.Authorized.ToString(), OrderApiCommand.GetPreanalytics.Name);
        }
    }
}
