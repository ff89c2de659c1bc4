/*
 * Reads the stored tubes of one order from the local database; this class holds no in-memory
 * cache, so every call goes to OrdersTubesRepository.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    public class OrderTubeCacheService : IOrderTubeCacheService
    {
        #region properties
        private readonly IDataContextService _dataContextService;

        #endregion

        #region ctor
        public OrderTubeCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }
        #endregion

        #region method GetOrderTubes

        public Task<List<OrderTubeEntity>> GetOrderTubes(string orderId)
        {
            // The repository task is returned without awaiting, and rows are matched when their
            // OrderId equals the given id.
            return _dataContextService.OrdersTubesRepository.GetAll(x => x.OrderId == orderId);
        }
        #endregion

    }
}
