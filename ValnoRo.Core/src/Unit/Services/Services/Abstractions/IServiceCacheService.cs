/*
 * Reads service views: those of one callout, or those offered for callouts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServiceCacheService
    {
        Task<List<ServiceView>> GetCalloutServices(string calloutId);
        Task<List<ServiceView>> GetServicesForCallout();
    }
}
