/*
 * Reads the stored tube entities of one order by its id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderTubeCacheService
    {
        Task<List<OrderTubeEntity>> GetOrderTubes(string orderId);
    }
}
