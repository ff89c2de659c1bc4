/*
 * Keeps the local ServiceCategories table in step with incoming category lists: InsertOrUpdate and
 * InsertOrUpdateWithoutTime split their input into rows already stored (matched by Id) and new
 * rows, then write the first with UpdateAll and the second with InsertAllAsync. Delete removes
 * rows by Id. All three public methods wait on the same one-slot semaphore, so on one instance
 * they run one at a time and a delete cannot interleave with an upsert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class ServiceCategoriesEntitySyncService : IServiceCategoriesEntitySyncService
    {
        readonly IDataContextService _context;

        /// <summary>
        /// A count of one makes this a per-instance mutex; each public method releases it in a
        /// finally block so an exception from the repository does not leave later calls waiting
        /// forever.
        /// </summary>
        readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public ServiceCategoriesEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> serviceCategoriesIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // A null or empty list returns before any query, so no DeleteAsync call is made
                // with an empty Contains filter.
                if (serviceCategoriesIds == null || !serviceCategoriesIds.Any())
                {
                    return;
                }

                await _context.ServiceCategoriesRepository.DeleteAsync(x => serviceCategoriesIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<ServiceCategoryEntity>> InsertOrUpdate(List<ServiceCategoryEntity> serviceCategoriesEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                // Callers get a new, empty list back for null or empty input, never null.
                List<ServiceCategoryEntity> entities = new List<ServiceCategoryEntity>();
                if (serviceCategoriesEntities == null || !serviceCategoriesEntities.Any())
                {
                    return entities;
                }
                IEnumerable<string> ids = serviceCategoriesEntities.Select(x => x.Id);
                // Only rows whose Id appears in the input are loaded; these are the ones to
                // update, and everything left in the input afterwards counts as new.
                entities = await _context.ServiceCategoriesRepository.GetAll(x => ids.Contains(x.Id)).ConfigureAwait(false);
                if (entities.Any())
                {
                    foreach (ServiceCategoryEntity entity in entities)
                    {
                        // If the input holds the same Id twice, FirstOrDefault copies only the
                        // first item's values onto the stored row.
                        Update(entity, serviceCategoriesEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.ServiceCategoriesRepository.UpdateAll(entities);
                    // This removes items from the caller's own list, leaving only the new rows for
                    // the insert below. Example: input A, B, C with only B stored updates B,
                    // inserts A and C, and returns B, A, C.
                    serviceCategoriesEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                await _context.ServiceCategoriesRepository.InsertAllAsync(serviceCategoriesEntities).ConfigureAwait(false);
                entities.AddRange(serviceCategoriesEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }
        public async Task<List<ServiceCategoryEntity>> InsertOrUpdateWithoutTime(List<ServiceCategoryEntity> serviceCategoriesEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                List<ServiceCategoryEntity> entities = new List<ServiceCategoryEntity>();
                if (serviceCategoriesEntities == null || !serviceCategoriesEntities.Any())
                {
                    return entities;
                }
                IEnumerable<string> ids = serviceCategoriesEntities.Select(x => x.Id);
                entities = await _context.ServiceCategoriesRepository.GetAll(x => ids.Contains(x.Id)).ConfigureAwait(false);
                if (entities.Any())
                {
                    foreach (ServiceCategoryEntity entity in entities)
                    {
                        // Unlike InsertOrUpdate, stored rows keep their own LastUpdated; only
                        // Name, Type and CanEdit change.
                        UpdateWithoutTime(entity, serviceCategoriesEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.ServiceCategoriesRepository.UpdateAll(entities);
                    serviceCategoriesEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                // New rows are inserted with LastUpdated 0, so with non-negative stored values
                // they do not raise the MAX(LastUpdated) that ServiceCategoriesSyncService starts
                // its download from.
                ResetUpdatedTime(serviceCategoriesEntities);
                await _context.ServiceCategoriesRepository.InsertAllAsync(serviceCategoriesEntities).ConfigureAwait(false);
                entities.AddRange(serviceCategoriesEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        void ResetUpdatedTime(List<ServiceCategoryEntity> entities)
        {
            foreach (ServiceCategoryEntity serviceCategoryEntity in entities)
            {
                serviceCategoryEntity.LastUpdated = 0;
            }
        }

        /// <summary>
        /// value is null only when no input item has the stored row's Id; the row is then written
        /// back unchanged by UpdateAll.
        /// </summary>
        static void Update(ServiceCategoryEntity entity, ServiceCategoryEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.Id = value.Id;
            entity.Name = value.Name;
            entity.Type = value.Type;
            entity.CanEdit = value.CanEdit;
            entity.LastUpdated = value.LastUpdated;
        }
        static void UpdateWithoutTime(ServiceCategoryEntity entity, ServiceCategoryEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.Id = value.Id;
            entity.Name = value.Name;
            entity.Type = value.Type;
            entity.CanEdit = value.CanEdit;
        }
    }
}
