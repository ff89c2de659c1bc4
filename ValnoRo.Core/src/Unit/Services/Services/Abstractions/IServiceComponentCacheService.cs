/*
 * Reads service component views: one view for a service id, or a list for several ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServiceComponentCacheService
    {
        Task<ServiceComponentView> GetServiceComponents(string serviceId);
        Task<List<ServiceComponentView>> GetComponentsForServices(List<string> serviceIds);
    }
}
