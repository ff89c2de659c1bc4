/*
 * Writes material-category rows to the local repository for the sync layer. It deletes rows by id,
 * and it upserts a batch by loading the rows whose ids already exist, overwriting their fields
 * from the incoming objects, saving them and inserting the rest. Every public method waits on one
 * shared semaphore, so on a given instance these calls run one at a time.
 * InsertOrUpdateWithoutTime differs in two ways: it keeps each stored row's LastUpdated, and it
 * sets LastUpdated to zero on newly inserted rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;

namespace ValnoRo.Core.Unit.Materials.Services.Implementation
{
    internal class
        MaterialCategoriesEntitySyncService : IMaterialCategoriesEntitySyncService
    {
        private readonly IDataContextService _context;
        /// <summary>
        /// An initial count of 1 makes this a mutex across Delete and both upserts. Each releases
        /// it in a finally block, so early returns inside the try also release it.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public MaterialCategoriesEntitySyncService(IDataContextService context)
        {
            _context = context;
        }


        public async Task Delete(List<string> materialCategoriesIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // Null or empty input deletes nothing and skips the repository call.
                if (materialCategoriesIds == null || !materialCategoriesIds.Any())
                    return;

                await _context.MaterialCategoriesRepository.DeleteAsync(x =>
                    materialCategoriesIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<MaterialCategoryEntity>> InsertOrUpdate(List<MaterialCategoryEntity> materialCategoryEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<MaterialCategoryEntity>();
                if (materialCategoryEntities != null && materialCategoryEntities.Any())
                {
                    // Ids are grouped by Batch(999), and each group is looked up with its own
                    // Contains query. The lookups are awaited together and their results are
                    // flattened into the list of rows that already exist.
                    var existing = await Task.WhenAll(materialCategoryEntities.Select(x => x.Id)
                        .Batch(999).Select((x) => _context.MaterialCategoriesRepository.GetAll(y => x.Contains(y.Id))));
                    entities = existing.SelectMany((d) => d).ToList();

                    if (entities.Any())
                    {
                        // Each stored row takes the first incoming object with the same id. If the
                        // input holds an id twice, the later copies are not applied to that row.
                        foreach (var entity in entities)
                            Update(entity,
                                materialCategoryEntities.FirstOrDefault(x => x.Id == entity.Id));

                        await _context.MaterialCategoriesRepository.UpdateAll(entities);
                        // This removes every incoming object whose id was found, which changes the
                        // caller's list so that afterwards it holds only new rows. Example: input
                        // A, B, C with only A stored gives A updated, then B and C inserted, and
                        // the result A, B, C.
                        materialCategoryEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                    }

                    await _context.MaterialCategoriesRepository.InsertAllAsync(materialCategoryEntities)
                        .ConfigureAwait(false);

                    // The result lists the updated stored rows first, followed by the inserted
                    // objects themselves.
                    entities.AddRange(materialCategoryEntities);
                }

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<MaterialCategoryEntity>> InsertOrUpdateWithoutTime(List<MaterialCategoryEntity> materialCategoryEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<MaterialCategoryEntity>();
                if (materialCategoryEntities != null && materialCategoryEntities.Any())
                {
                    var existing = await Task.WhenAll(materialCategoryEntities.Select(x => x.Id)
                        .Batch(999).Select((x) => _context.MaterialCategoriesRepository.GetAll(y => x.Contains(y.Id))));
                    entities = existing.SelectMany((d) => d).ToList();

                    if (entities.Any())
                    {
                        foreach (var entity in entities)
                            UpdateWithoutTime(entity,
                                materialCategoryEntities.FirstOrDefault(x => x.Id == entity.Id));

                        await _context.MaterialCategoriesRepository.UpdateAll(entities);
                        materialCategoryEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                    }
                    
                    // Only new rows are zeroed; stored rows keep their LastUpdated because
                    // UpdateWithoutTime never copies it. These zeroed rows therefore do not
                    // advance the MAX(LastUpdated) that MaterialCategoriesSyncService uses as its
                    // starting point for the next sync.
                    ResetUpdatedTime(materialCategoryEntities);
                    await _context.MaterialCategoriesRepository.InsertAllAsync(materialCategoryEntities)
                        .ConfigureAwait(false);

                    entities.AddRange(materialCategoryEntities);
                }

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }
        
        private void ResetUpdatedTime(List<MaterialCategoryEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.LastUpdated = 0;
            }
        }

        /// <summary>
        /// Copies every field, including Id and LastUpdated, from value onto the loaded entity. A
        /// null value leaves the entity unchanged.
        /// </summary>
        private void Update(MaterialCategoryEntity entity, MaterialCategoryEntity value)
        {
            if (value == null) return;
            entity.Id = value.Id;
            entity.Name = value.Name;
            entity.Type = value.Type;
            entity.CanEdit = value.CanEdit;
            entity.LastUpdated = value.LastUpdated;
        }

        /// <summary>
        /// Same as Update, except that the entity keeps the LastUpdated it was loaded with.
        /// </summary>
        private void UpdateWithoutTime(MaterialCategoryEntity entity, MaterialCategoryEntity value)
        {
            if (value == null) return;
            entity.Id = value.Id;
            entity.Name = value.Name;
            entity.Type = value.Type;
            entity.CanEdit = value.CanEdit;
        }
    }
}
