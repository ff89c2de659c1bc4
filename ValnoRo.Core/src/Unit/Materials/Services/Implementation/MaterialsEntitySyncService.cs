/*
 * Writes material rows to the local database under a one-permit semaphore, so Delete and the two
 * upsert methods on one instance never overlap. Each upsert loads the stored rows whose ids match
 * the input and copies incoming fields onto them. It then updates those rows, strips them from the
 * input list and inserts whatever is left. The two upserts differ only in LastUpdated:
 * InsertOrUpdate copies it from the input, while InsertOrUpdateWithoutTime keeps the stored value
 * on existing rows and writes 0 on new ones.
 */
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Materials.Services.Implementation
{
    internal class MaterialsEntitySyncService : IMaterialsEntitySyncService
    {
        private readonly IDataContextService _context;

        /// <summary>
        /// One permit: a call waits until the previous call's finally block releases it, so one
        /// upsert's read-then-write cannot interleave with another call on this instance.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _blocker = new System.Threading.SemaphoreSlim(1);

        public MaterialsEntitySyncService(
            IDataContextService context)
        {
            _context = context;
        }


        public async Task Delete(List<string> materialIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // Checked after the wait; returning here still passes through finally, so the
                // permit is released.
                if (materialIds == null || !materialIds.Any())
                {
                    return;
                }

                await _context.MaterialsRepository.DeleteAsync(x => materialIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Returns the updated existing rows first, then the newly inserted ones, so output order
        /// can differ from input order. The caller's list is changed in place, because matched
        /// items are removed from it.
        /// </summary>
        public async Task<List<MaterialEntity>> InsertOrUpdate(List<MaterialEntity> materialEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<MaterialEntity>();
                if (materialEntities == null || !materialEntities.Any())
                {
                    return entities;
                }

                // Ids are queried in batches of up to 999, one GetAll per batch, all awaited
                // together; for example 2,500 ids give three queries of 999, 999 and 502 ids.
                var data = await Task.WhenAll(
                    materialEntities
                        .Select(x => x.Id)
                        .Batch(999)
                        .Select(x =>
                            _context.MaterialsRepository.GetAll(y => x.Contains(y.Id))));


                entities = data.SelectMany(d => d).ToList();
                if (entities.Any())
                {
                    foreach(var entity in entities)
                    {
                        // If the input holds two items with the same id, only the first one's
                        // values are copied; RemoveAll below then drops both, so neither is
                        // inserted.
                        Update(entity, materialEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.MaterialsRepository.UpdateAll(entities);
                    // Leaves only items whose id had no stored row, and the next line inserts
                    // those.
                    materialEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                await _context.MaterialsRepository.InsertAllAsync(materialEntities).ConfigureAwait(false);

                entities.AddRange(materialEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }

        }

        public async Task<List<MaterialEntity>> InsertOrUpdateWithoutTime(List<MaterialEntity> materialEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<MaterialEntity>();
                if (materialEntities == null || !materialEntities.Any())
                {
                    return entities;
                }

                var data = await Task.WhenAll(
                    materialEntities
                        .Select(x => x.Id)
                        .Batch(999)
                        .Select(x =>
                            _context.MaterialsRepository.GetAll(y => x.Contains(y.Id))));


                entities = data.SelectMany(d => d).ToList();
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        UpdateWithoutTime(entity, materialEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.MaterialsRepository.UpdateAll(entities);
                    materialEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                // New rows start at LastUpdated 0 whatever the input carried; this also writes
                // into the caller's objects.
                ResetUpdatedTime(materialEntities);
                await _context.MaterialsRepository.InsertAllAsync(materialEntities).ConfigureAwait(false);
                entities.AddRange(materialEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }

        }

        private void ResetUpdatedTime(List<MaterialEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.LastUpdated = 0;
            }
        }


        /// <summary>
        /// Copies every field except Id and LastUpdated, so an existing row keeps its stored stamp;
        /// a null value changes nothing.
        /// </summary>
        private void UpdateWithoutTime(MaterialEntity entity, MaterialEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.Name = value.Name;
            entity.CategoryId = value.CategoryId;
            entity.Color = value.Color;
            entity.ExtId = value.ExtId;
            entity.Code = value.Code;
            entity.Description = value.Description;
            entity.IsActive = value.IsActive;
        }


        /// <summary>
        /// Same copy as UpdateWithoutTime plus LastUpdated; a null value leaves the stored row
        /// unchanged.
        /// </summary>
        private void Update(MaterialEntity entity, MaterialEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.LastUpdated = value.LastUpdated;
            entity.Name = value.Name;
            entity.CategoryId = value.CategoryId;
            entity.Color = value.Color;
            entity.ExtId = value.ExtId;
            entity.Code = value.Code;
            entity.Description = value.Description;
            entity.IsActive = value.IsActive;
        }
    }
}
