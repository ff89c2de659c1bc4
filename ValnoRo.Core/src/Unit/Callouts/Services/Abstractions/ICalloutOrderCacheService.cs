/*
 * Declares an async lookup of the CalloutOrderEntity records for one callout id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.Entities;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutOrderCacheService
    {
        Task<List<CalloutOrderEntity>> GetCalloutOrders(string calloutId);
    }
}
