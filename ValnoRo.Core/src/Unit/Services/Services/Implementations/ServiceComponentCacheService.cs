/*
 * Builds ServiceComponentView objects that list the component Ids linked to a service, from the
 * local service-component table. Every requested service Id gets a view, with an empty
 * ComponentIds list when it has no rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.DbViews;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class ServiceComponentCacheService : IServiceComponentCacheService
    {
        readonly IDataContextService _dataContext;

        public ServiceComponentCacheService(IDataContextService dataContext)
        {
            _dataContext = dataContext;
        }

        public async Task<ServiceComponentView> GetServiceComponents(string serviceId)
        {
            List<ServiceComponentEntity> componentEntities = await _dataContext.ServiceComponentRepository
                .GetAll(x => x.ServiceId == serviceId);

            // A view is returned even when no rows match, and the null check keeps ComponentIds
            // from ever being null.
            return new ServiceComponentView
            {
                ServiceId = serviceId,
                ComponentIds = componentEntities?.Select(x => x.ComponentId).ToList() ?? new List<string>()
            };
        }

        public async Task<List<ServiceComponentView>> GetComponentsForServices(List<string> serviceIds)
        {
            List<ServiceComponentView> componentsForServices = new List<ServiceComponentView>();
            if (serviceIds == null || serviceIds.Count == 0)
            {
                return componentsForServices;
            }

            // All services are read in one query and then grouped in memory by ServiceId.
            List<ServiceComponentEntity> componentEntities =
                    await _dataContext.ServiceComponentRepository.GetAll(x => serviceIds.Contains(x.ServiceId));

            // One view per input Id, in input order, so a repeated Id gives a repeated view.
            // Example: ids S1, S2 with rows S1→C1 and S1→C2 give S1: [C1, C2] and S2: [].
            foreach (string serviceId in serviceIds)
            {
                componentsForServices.Add(new ServiceComponentView
                {
                    ServiceId = serviceId,
                    ComponentIds = componentEntities?.Where(x => x.ServiceId == serviceId).Select(x => x.ComponentId).ToList() ?? new List<string>()
                });
            }
            return componentsForServices;
        }
    }
}
