/*
 * Reads order views: a list for a callout id, or a full or a plain view for one order id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderCacheService
    {
        Task<List<OrderView>> GetOrderViews(string calloutId);

        Task<FullOrderView> GetFullOrderView(string orderId);

        Task<OrderView> GetOrderView(string orderId);
    }
}
