/*
 * Upserts and deletes discount rows in the local database under one SemaphoreSlim, released in
 * finally, so calls on one instance do not overlap. Both upsert methods load the stored rows
 * matching the incoming Ids, copy the incoming values onto them and save them with UpdateAll, then
 * insert whatever had no stored match and return the updated rows followed by the inserted ones.
 * InsertOrUpdate keeps the incoming LastUpdated; InsertOrUpdateWithoutTime leaves stored
 * timestamps untouched and writes new rows with 0.
 */
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Discounts.Services.Implementation
{
    internal class DiscountsEntitySyncService : IDiscountsEntitySyncService
    {
        #region Fields

        private readonly IDataContextService _context;
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        #endregion

        #region Constructors

        public DiscountsEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        #endregion

        #region Public methods

        public async Task Delete(List<string> discountIds)
        {
            await _blocker.WaitAsync();

            try
            {
                if (discountIds == null || !discountIds.Any())
                {
                    return;
                }

                await _context.DiscountsRepository.DeleteAsync(x => discountIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<DiscountEntity>> InsertOrUpdate(List<DiscountEntity> discountEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                // On null or empty input this empty list is returned, never null.
                var entities = new List<DiscountEntity>();

                if (discountEntities == null || !discountEntities.Any())
                {
                    return entities;
                }

                // Ids go to GetAll in groups from Batch(999), one query per group, and
                // Task.WhenAll runs the queries together, giving one result list per group that is
                // then flattened.
                var existingEntities = await Task.WhenAll(discountEntities
                    .Select(x => x.Id)
                    .Batch(999)
                    .Select(x => _context.DiscountsRepository.GetAll(y => x.Contains(y.Id)))
                    .ToList());

                entities = existingEntities.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // Values come from the first incoming entity with the same Id, so if the
                        // input repeats an Id only its first copy is applied.
                        Update(entity, discountEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.DiscountsRepository.UpdateAll(entities);

                    // Mutates the caller's list: every incoming entity whose Id was stored,
                    // duplicates included, is removed, so after the call it holds only the newly
                    // inserted ones.
                    discountEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                // Example: input A, B, C with A and B stored; A and B are updated, C alone is
                // inserted here, and the method returns the stored A and B carrying the copied
                // values, then C.
                await _context.DiscountsRepository.InsertAllAsync(discountEntities).ConfigureAwait(false);

                entities.AddRange(discountEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<DiscountEntity>> InsertOrUpdateWithoutTime(List<DiscountEntity> discountEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                var entities = new List<DiscountEntity>();

                if (discountEntities == null || !discountEntities.Any())
                {
                    return entities;
                }

                var existingEntities = await Task.WhenAll(discountEntities
                    .Select(x => x.Id)
                    .Batch(999)
                    .Select(x => _context.DiscountsRepository.GetAll(y => x.Contains(y.Id)))
                    .ToList());

                entities = existingEntities.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // Copies the same fields as Update except LastUpdated, so a stored row
                        // keeps its timestamp.
                        UpdateWithoutTime(entity, discountEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.DiscountsRepository.UpdateAll(entities);

                    discountEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                // New rows get LastUpdated 0, which changes the caller's objects too; together
                // with the kept timestamps above, nothing written here raises the MAX(LastUpdated)
                // that DiscountssSyncService.SyncDiscounts starts from.
                ResetUpdatedTime(discountEntities);

                await _context.DiscountsRepository.InsertAllAsync(discountEntities).ConfigureAwait(false);

                entities.AddRange(discountEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }
        #endregion

        #region Utility methods

        private void ResetUpdatedTime(List<DiscountEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.LastUpdated = 0;
            }
        }

        /// <summary>
        /// On a null value the stored row stays exactly as loaded.
        /// </summary>
        private void UpdateWithoutTime(DiscountEntity entity, DiscountEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.Comment = value.Comment;
            entity.Name = value.Name;
            entity.IsActive = value.IsActive;
            entity.DateEnd = value.DateEnd;
            entity.DateStart = value.DateStart;
            entity.Type = value.Type;
            entity.Value = value.Value;
            entity.IsActive = value.IsActive;
        }

        /// <summary>
        /// Same copy as UpdateWithoutTime plus LastUpdated, so the stored row takes the incoming
        /// timestamp.
        /// </summary>
        private void Update(DiscountEntity entity, DiscountEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.LastUpdated = value.LastUpdated;
            entity.Comment = value.Comment;
            entity.Name = value.Name;
            entity.IsActive = value.IsActive;
            entity.DateEnd = value.DateEnd;
            entity.DateStart = value.DateStart;
            entity.Type = value.Type;
            entity.Value = value.Value;
            entity.IsActive = value.IsActive;
        }
        #endregion
    }
}
