/*
 * Reads the service views of an order: either all of them or only those that are not refunded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderServiceCacheService
    {
        Task<List<OrderServiceView>> GetAllOrderServices(string orderId);
        Task<List<OrderServiceView>> GetNotRefundedOrderServices(string orderId);
    }
}
