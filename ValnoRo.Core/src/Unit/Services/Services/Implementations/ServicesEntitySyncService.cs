/*
 * Writes service entities to the local database through the ServicesRepository, either deleting by
 * id or upserting. Both upsert methods follow the same steps: fetch stored rows whose ids match
 * the input, in chunks of 999; copy the incoming fields onto those rows and update them; remove
 * the matched items from the caller's list; insert what is left. The returned list holds the
 * updated rows first, then the inserted ones. A single semaphore serializes all three public
 * methods, so a delete and an upsert on the same instance never overlap.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.API.Abstractions;
using ValnoRo.Core.Unit.Services.DTO;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Mappers;
using ValnoRo.Core.Unit.Services.Models;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using MvvmCross;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    internal class ServicesEntitySyncService : IServicesEntitySyncService
    {
        private readonly IDataContextService _context;
        /// <summary>
        /// The initial count of 1 lets only one public call run at a time. Every path releases it
        /// in a finally block, including early returns and exceptions.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public ServicesEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> serviceIds)
        {
            await _blocker.WaitAsync();

            try
            {
                // This check runs after the wait, so even a no-op call queues behind any call
                // already running.
                if (serviceIds is null || !serviceIds.Any())
                {
                    return;
                }

                await _context.ServicesRepository.DeleteAsync(x => serviceIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<ServiceEntity>> InsertOrUpdate(List<ServiceEntity> serviceEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                var entities = new List<ServiceEntity>();

                if (serviceEntities is null || !serviceEntities.Any())
                {
                    return entities;
                }

                // Each chunk binds at most 999 ids in its Contains query, and the chunk queries
                // run concurrently. For 2,500 ids that is three queries of 999, 999 and 502, and
                // their results are flattened on the next line.
                var dbEntities = await Task.WhenAll(serviceEntities.Select(x => x.Id).Batch(999).Select(x => _context.ServicesRepository.GetAll(y => x.Contains(y.Id))));
                entities = dbEntities.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // Every stored row was found by an id taken from the input, so a match
                        // normally exists. With duplicate ids in the input, the first occurrence
                        // wins.
                        Update(entity, serviceEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }


                    await _context.ServicesRepository.UpdateAll(entities);

                    // This changes the caller's list in place. Every item whose id was updated is
                    // removed, duplicates included, so only new ids are inserted below.
                    serviceEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.ServicesRepository.InsertAllAsync(serviceEntities).ConfigureAwait(false);

                // The caller's list now holds only the inserted items, so the result is the
                // updated rows followed by the new ones.
                entities.AddRange(serviceEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Same flow as InsertOrUpdate, except that items being inserted are stored with
        /// LastUpdated set to 0.
        /// </summary>
        public async Task<List<ServiceEntity>> InsertOrUpdateWithoutTime(List<ServiceEntity> serviceEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                var entities = new List<ServiceEntity>();

                if (serviceEntities is null || !serviceEntities.Any())
                {
                    return entities;
                }

                var dbEntities = await Task.WhenAll(serviceEntities.Select(x => x.Id).Batch(999).Select(x => _context.ServicesRepository.GetAll(y => x.Contains(y.Id))));
                entities = dbEntities.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        UpdateWithoutTime(entity, serviceEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }


                    await _context.ServicesRepository.UpdateAll(entities);

                    serviceEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                // Only the rows about to be inserted are zeroed; rows updated above keep the
                // incoming LastUpdated. With a zero time, these rows do not raise a
                // MAX(LastUpdated) taken over the table.
                ResetUpdatedTime(serviceEntities);

                await _context.ServicesRepository.InsertAllAsync(serviceEntities).ConfigureAwait(false);

                entities.AddRange(serviceEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        private void ResetUpdatedTime(List<ServiceEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.LastUpdated = 0;
            }
        }

        /// <summary>
        /// Copies the incoming fields onto the stored entity. A null value leaves the entity
        /// unchanged, including its LastUpdated.
        /// </summary>
        private static void UpdateWithoutTime(ServiceEntity entity, ServiceEntity value)
        {
            if (value is null)
            {
                return;
            }

            entity.Id = value.Id;
            entity.Code = value.Code;
            entity.Name = value.Name;
            entity.Remark = value.Remark;
            entity.Questions = value.Questions;
            entity.IsDiscountAllowed = value.IsDiscountAllowed;
            entity.CategoryId = value.CategoryId;
            entity.ExtId = value.ExtId;
            entity.DefaultPrice = value.DefaultPrice;

            entity.LastUpdated = value.LastUpdated;

            entity.IsActive = value.IsActive;
            entity.Plu = value.Plu;
        }
        /// <summary>
        /// Copies the same field set as UpdateWithoutTime, LastUpdated included. A null value
        /// leaves the stored row as it was.
        /// </summary>
        private static void Update(ServiceEntity entity, ServiceEntity value)
        {
            if (value is null)
            {
                return;
            }

            entity.Id = value.Id;
            entity.LastUpdated = value.LastUpdated;

            entity.Code = value.Code;
            entity.Name = value.Name;
            entity.Remark = value.Remark;
            entity.Questions = value.Questions;

            entity.CategoryId = value.CategoryId;

            entity.IsDiscountAllowed = value.IsDiscountAllowed;
            entity.ExtId = value.ExtId;
            entity.DefaultPrice = value.DefaultPrice;

            entity.LastUpdated = value.LastUpdated;

            entity.IsActive = value.IsActive;
            entity.Plu = value.Plu;
        }

    }
}
