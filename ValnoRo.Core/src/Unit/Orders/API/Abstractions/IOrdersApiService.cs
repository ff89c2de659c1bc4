/*
 * Order calls to the server: fetching orders updated since a timestamp, fetching preanalytics, and
 * saving, proceeding, deleting or rebarcoding an order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Orders.DTO;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.API.Abstractions
{
    public interface IOrdersApiService
    {
        Task<TryApiResult<GetOrdersResponse>> GetUpdatedOrders(long updatedTimestamp);
        /// <summary>
        /// Calls that change an order return offline-aware results; the two fetch calls return
        /// plain API results.
        /// </summary>
        Task<TryOfflineApiResult<AddOrderResponse>> SaveOrder(Order order);
        Task<TryOfflineApiResult<AddOrderResponse>> ProceedOrder(Order order);
        Task<TryOfflineApiResult<ResponseStatus>> DeleteOrder(string orderId);
        Task<TryOfflineApiResult<AddOrderResponse>> UpdateOrderBarcode(string orderId, long barcode);

        /// <summary>
        /// Preanalytics are requested for one department id and a list of service codes.
        /// </summary>
        Task<TryApiResult<GetPreanalyticsResponse>> GetPreanalytics(string departmentId, List<string> serviceCodes);
    }
}
