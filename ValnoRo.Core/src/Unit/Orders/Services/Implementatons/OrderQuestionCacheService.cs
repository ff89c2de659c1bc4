/*
 * Reads the stored question rows of one order from OrdersQuestionsRepository, filtering by
 * OrderId.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    public class OrderQuestionCacheService : IOrderQuestionCacheService
    {
        private readonly IDataContextService _dataContextService;

        public OrderQuestionCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }
        
        public Task<List<OrderQuestionEntity>> GetOrderQuestions(string orderId)
        {
            // The repository task is returned directly, without await, so any error surfaces where
            // the caller awaits it.
            return _dataContextService.OrdersQuestionsRepository.GetAll(x => x.OrderId == orderId);
        }
    }
}
