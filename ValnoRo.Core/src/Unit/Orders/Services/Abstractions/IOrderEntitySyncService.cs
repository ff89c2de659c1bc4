/*
 * Deletes orders by id and inserts or updates order entities; a second variant is named
 * WithoutTime, and both return entity lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderEntitySyncService
    {
        Task Delete(List<string> orderIds);

        Task<List<OrderEntity>> InsertOrUpdate(List<OrderEntity> orderEntities);

        Task<List<OrderEntity>> InsertOrUpdateWithoutTime(List<OrderEntity> orderEntities);
    }
}
