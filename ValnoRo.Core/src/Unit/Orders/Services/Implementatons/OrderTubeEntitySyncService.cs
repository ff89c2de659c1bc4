/*
 * Deletes and upserts order tube rows through the tubes repository of the data context. Both
 * public methods first take the same single-slot semaphore, so a delete and an upsert on one
 * instance never overlap, and they release it in finally even on early return or failure.
 * InsertOrUpdate looks up which incoming ids already exist, updates those rows in place, inserts
 * the rest, and returns both groups together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    public class OrderTubeEntitySyncService : IOrderTubeEntitySyncService
    {
        private readonly IDataContextService _context;
        private readonly System.Threading.SemaphoreSlim _blocker = new System.Threading.SemaphoreSlim(1);

        public OrderTubeEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> orderIds)
        {
            await _blocker.WaitAsync();
            try
            {
                if (orderIds == null || !orderIds.Any())
                    return;

                // Removes every tube whose OrderId is in the list, however many tubes each order
                // has.
                await _context.OrdersTubesRepository.DeleteAsync(x => orderIds.Contains(x.OrderId));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<OrderTubeEntity>> InsertOrUpdate(List<OrderTubeEntity> orderTubeEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                List<OrderTubeEntity> entities = new List<OrderTubeEntity>();
                if (orderTubeEntities == null || !orderTubeEntities.Any())
                    return entities;

                // Ids are split into groups by Batch(999), one GetAll query per group, all awaited
                // together; the results are then flattened into the list of existing rows.
                List<OrderTubeEntity>[] fetchedEntities = await Task.WhenAll(orderTubeEntities.Select(x => x.Id).Batch(999).Select(x =>
                    _context.OrdersTubesRepository.GetAll(y => x.Contains(y.Id))));
                entities = fetchedEntities.SelectMany(d => d).ToList();
                if (entities.Any())
                {
                    foreach (OrderTubeEntity entity in entities)
                        Update(entity, orderTubeEntities.FirstOrDefault(x => x.Id == entity.Id));
                    await _context.OrdersTubesRepository.UpdateAll(entities);
                    // This removes the updated items from the caller's own list, so after the call
                    // that list holds only the newly inserted tubes.
                    orderTubeEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.OrdersTubesRepository.InsertAllAsync(orderTubeEntities).ConfigureAwait(false);
                entities.AddRange(orderTubeEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        private void Update(OrderTubeEntity entity, OrderTubeEntity value)
        {
            if (value == null)
                return;
            entity.OrderId = value.OrderId;
            entity.Color = value.Color;
            entity.Name = value.Name;
            entity.ExtId = value.ExtId;
            entity.Quantity = value.Quantity;
        }
    }
}
