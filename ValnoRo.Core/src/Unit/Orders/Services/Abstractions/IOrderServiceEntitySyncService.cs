/*
 * Deletes order service entities by order ids, and inserts or updates a list of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderServiceEntitySyncService
    {
        Task Delete(List<string> orderIds);

        Task<List<OrderServiceEntity>> InsertOrUpdate(List<OrderServiceEntity> orderServiceEntities);
    }
}
