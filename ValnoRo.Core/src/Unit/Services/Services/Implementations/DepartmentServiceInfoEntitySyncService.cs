/*
 * Writes DepartmentServiceInfo rows to the local repository during sync. It deletes rows by id, or
 * upserts a list: it loads the stored rows with the same ids, copies the incoming values onto them
 * and saves them, then inserts whatever had no stored match. One semaphore per instance serializes
 * every public call, so a delete and an upsert on the same instance never interleave. The two
 * upsert paths differ only in the Updated stamp: one copies it from the incoming rows, the other
 * keeps the stored stamp on updates and sets it to 0 on inserts.
 */
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class DepartmentServiceInfoEntitySyncService : IDepartmentServiceInfoEntitySyncService
    {
        private readonly IDataContextService _context;
        /// <summary>
        /// Held for the whole body of each public method. With a count of 1 it is not reentrant, so
        /// none of these methods may be called from inside another while it holds the lock.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public DepartmentServiceInfoEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> departmentServiceInfoIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // A null or empty id list returns without touching the repository, and the finally
                // block still releases the lock.
                if (departmentServiceInfoIds == null || !departmentServiceInfoIds.Any())
                {
                    return;
                }
                await _context.DepartmentServiceInfoRepository.DeleteAsync(x => departmentServiceInfoIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<DepartmentServiceInfoEntity>> InsertOrUpdate(List<DepartmentServiceInfoEntity> departmentServiceInfoEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<DepartmentServiceInfoEntity>();
                if (departmentServiceInfoEntities == null || !departmentServiceInfoEntities.Any())
                {
                    return entities;
                }
                // Stored rows are fetched in concurrent queries over id batches sized 999, and the
                // results are flattened into one list, so entities ends up holding only the
                // incoming ids that already exist.
                var getRequests = departmentServiceInfoEntities.Select(x => x.Id).Batch(999).Select(x =>
                        _context.DepartmentServiceInfoRepository.GetAll(y => x.Contains(y.Id)));
                var dbEntities = await Task.WhenAll(getRequests);
                entities = dbEntities.SelectMany(d => d).ToList();
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // With duplicate incoming ids, FirstOrDefault takes the first match;
                        // Update ignores a null match.
                        Update(entity, departmentServiceInfoEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }
                    await _context.DepartmentServiceInfoRepository.UpdateAll(entities);
                    // This mutates the caller's list: afterwards it holds only rows with no stored
                    // match, which are then inserted. For input ids A and B where only A is
                    // stored, A is updated, the list shrinks to B, B is inserted, and the result
                    // is A then B.
                    departmentServiceInfoEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                await _context.DepartmentServiceInfoRepository.InsertAllAsync(departmentServiceInfoEntities).ConfigureAwait(false);
                entities.AddRange(departmentServiceInfoEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<DepartmentServiceInfoEntity>> InsertOrUpdateWithoutTime(List<DepartmentServiceInfoEntity> departmentServiceInfoEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<DepartmentServiceInfoEntity>();
                if (departmentServiceInfoEntities == null || !departmentServiceInfoEntities.Any())
                {
                    return entities;
                }
                var getRequests = departmentServiceInfoEntities.Select(x => x.Id).Batch(999).Select(x =>
                        _context.DepartmentServiceInfoRepository.GetAll(y => x.Contains(y.Id)));
                var dbEntities = await Task.WhenAll(getRequests);
                entities = dbEntities.SelectMany(d => d).ToList();
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        UpdateWithoutTime(entity, departmentServiceInfoEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }
                    await _context.DepartmentServiceInfoRepository.UpdateAll(entities);
                    departmentServiceInfoEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                // New rows are stored with Updated 0, so they do not raise the MAX(Updated) that
                // DepartmentServiceInfoSyncService reads as its starting point. Updated rows keep
                // their stored stamp because UpdateWithoutTime leaves it alone.
                ResetUpdatedTime(departmentServiceInfoEntities);
                await _context.DepartmentServiceInfoRepository.InsertAllAsync(departmentServiceInfoEntities).ConfigureAwait(false);
                entities.AddRange(departmentServiceInfoEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        private void ResetUpdatedTime(List<DepartmentServiceInfoEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.Updated = 0;
            }
        }

        private static void UpdateWithoutTime(DepartmentServiceInfoEntity entity,
           DepartmentServiceInfoEntity value)
        {
            if (value == null)
            {
                return;
            }
            entity.DepartmentId = value.DepartmentId;
            entity.Price = value.Price;
            entity.ServiceId = value.ServiceId;
            entity.WorkingDays = value.WorkingDays;
            entity.IsDiscountAllowedForDepartment = value.IsDiscountAllowedForDepartment;
        }

        private static void Update(DepartmentServiceInfoEntity entity,
            DepartmentServiceInfoEntity value)
        {
            if (value == null)
            {
                return;
            }
            entity.DepartmentId = value.DepartmentId;
            entity.Price = value.Price;
            entity.ServiceId = value.ServiceId;
            entity.WorkingDays = value.WorkingDays;
            entity.IsDiscountAllowedForDepartment = value.IsDiscountAllowedForDepartment;
            entity.Updated = value.Updated;
        }
    }
}
