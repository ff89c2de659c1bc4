/*
 * Deletes tube entities by order ids, and inserts or updates a list of tube entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderTubeEntitySyncService
    {
        Task Delete(List<string> orderIds);

        Task<List<OrderTubeEntity>> InsertOrUpdate(List<OrderTubeEntity> orderTubeEntities);
    }
}
