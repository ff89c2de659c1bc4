/*
 * Deletes question entities by order ids, and inserts or updates a list of question entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderQuestionEntitySyncService
    {
        Task Delete(List<string> orderIds);

        Task<List<OrderQuestionEntity>> InsertOrUpdate(List<OrderQuestionEntity> orderQuestionEntities);
    }
}
