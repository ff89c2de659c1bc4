/*
 * Reads the stored question entities of one order by its id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderQuestionCacheService
    {
        Task<List<OrderQuestionEntity>> GetOrderQuestions(string orderId);
    }
}
