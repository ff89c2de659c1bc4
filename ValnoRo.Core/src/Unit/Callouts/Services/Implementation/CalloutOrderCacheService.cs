/*
 * Reads the local rows that link orders to callouts. GetCalloutOrders filters the CalloutOrders
 * repository by callout id, and CalloutOperationService uses the result to check whether an order
 * is already linked before writing links back.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Callouts.API.Abstractions;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    internal class CalloutOrderCacheService : ICalloutOrderCacheService
    {

        private readonly IDataContextService _dataContextService;

        private readonly string GetCalloutOrdersQuery = @" SELECT * FROM Orders ordere
               LEFT JOIN CalloutOrders calloutorders ON(calloutorders.OrderId = ordere.Id) 
               WHERE calloutorders.CalloutId = ?
             ";

        public CalloutOrderCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }

        /// <summary>
        /// Returns every link row whose CalloutId equals the given id.
        /// </summary>
        public Task<List<CalloutOrderEntity>> GetCalloutOrders(string calloutId)
        {
            return _dataContextService.CalloutOrdersRepository.GetAll(x => x.CalloutId == calloutId);
        }
    }
}
