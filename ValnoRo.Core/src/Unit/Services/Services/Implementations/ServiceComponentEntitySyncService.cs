/*
 * Writes service-component link rows to the local table. InsertOrUpdate finds the rows already
 * stored by Id, copies new ServiceId and ComponentId values onto them and saves them with
 * UpdateAll, then inserts the rest. Delete clears rows by their ServiceId, not by their own Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class ServiceComponentEntitySyncService : IServiceComponentEntitySyncService
    {
        readonly IDataContextService _dataContext;

        public ServiceComponentEntitySyncService(IDataContextService dataContext)
        {
            _dataContext = dataContext;
        }

        public async Task Delete(List<string> serviceIds)
        {
            // Null or empty input returns before any delete query is sent.
            if (serviceIds == null || !serviceIds.Any())
            {
                return;
            }

            // This removes every component link of each listed service.
            await _dataContext.ServiceComponentRepository.DeleteAsync(x => serviceIds.Contains(x.ServiceId));
        }

        public async Task<List<ServiceComponentEntity>> InsertOrUpdate(List<ServiceComponentEntity> serviceComponentEntities)
        {
            List<ServiceComponentEntity> entities = new List<ServiceComponentEntity>();
            if (serviceComponentEntities == null || !serviceComponentEntities.Any())
            {
                return entities;
            }

            // The ids are passed through Batch(999) and each group becomes its own GetAll query;
            // the queries are started together and awaited with Task.WhenAll, and their rows are
            // then flattened into one list.
            var data = await Task.WhenAll(serviceComponentEntities.Select(x => x.Id).Batch(999)
                .Select(x =>
                    _dataContext.ServiceComponentRepository.GetAll(y => x.Contains(y.Id))));

            entities = data.SelectMany(d => d).ToList();

            if (entities.Any())
            {
                foreach (ServiceComponentEntity entity in entities)
                {
                    Update(entity, serviceComponentEntities.FirstOrDefault(x => x.Id == entity.Id));
                }

                await _dataContext.ServiceComponentRepository.UpdateAll(entities);
                // This removes the updated items from the caller's own list, so only unmatched
                // items reach InsertAllAsync; the returned list holds updated rows first, then
                // inserted ones.
                serviceComponentEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
            }

            await _dataContext.ServiceComponentRepository.InsertAllAsync(serviceComponentEntities).ConfigureAwait(false);
            entities.AddRange(serviceComponentEntities);

            return entities;
        }

        /// <summary>
        /// Only ServiceId and ComponentId are copied; a null value, meaning no input item has this
        /// Id, leaves the row as it was.
        /// </summary>
        void Update(ServiceComponentEntity entity, ServiceComponentEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.ServiceId = value.ServiceId;
            entity.ComponentId = value.ComponentId;
        }
    }
}
