/*
 * Writes callout-to-order link rows during sync, serialising its two operations with one semaphore
 * per instance. Delete drops every link belonging to the given callouts. InsertOrUpdate loads the
 * stored rows whose ids match the incoming ones, copies the new values onto them and saves them.
 * It then inserts whatever had no stored match and returns the updated and inserted rows together.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    internal class CalloutOrderEntitySyncService : ICalloutOrderEntitySyncService
    {
        private readonly IDataContextService _context;

        /// <summary>
        /// Single-slot gate, so a Delete and an InsertOrUpdate on the same instance never run at
        /// the same time.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public CalloutOrderEntitySyncService(IDataContextService context)
        {
            _context = context;
        }
        
        /// <summary>
        /// Acquires the gate before the empty check, so the early return still passes through
        /// finally and frees it.
        /// </summary>
        public async Task Delete(List<string> calloutIds)
        {
            await _blocker.WaitAsync();
            
            try
            {
                if (calloutIds == null || !calloutIds.Any())
                {
                    return;
                }

                // Matches rows by CalloutId, not by row Id, so every order link of each listed
                // callout goes.
                await _context.CalloutOrdersRepository.DeleteAsync(x => calloutIds.Contains(x.CalloutId));
            }
            finally
            {
                _blocker.Release();
            }
        }
        
        /// <summary>
        /// Mutates the caller's list: matched items are removed from it, so afterwards it holds
        /// only the rows that were inserted.
        /// </summary>
        public async Task<List<CalloutOrderEntity>> InsertOrUpdate(List<CalloutOrderEntity> calloutOrderEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                var entities = new List<CalloutOrderEntity>();

                if (calloutOrderEntities == null || !calloutOrderEntities.Any())
                {
                    return entities;
                }

                // Stored rows are looked up in id groups produced by Batch(999), one query per
                // group, and run concurrently.
                var batches = await Task.WhenAll(calloutOrderEntities.Select(x => x.Id).Batch(999).Select(x => _context.CalloutOrdersRepository.GetAll(y => x.Contains(y.Id))));
               
                entities = batches.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // For example, with inputs A, B and C where only A is stored, the stored A
                        // takes A's new CalloutId and OrderId.
                        Update(entity, calloutOrderEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.CalloutOrdersRepository.UpdateAll(entities);
                    // Drops A from the input, leaving B and C to be inserted.
                    calloutOrderEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.CalloutOrdersRepository.InsertAllAsync(calloutOrderEntities).ConfigureAwait(false);

                // The result lists updated rows first, then inserted ones, giving A, B, C in the
                // example.
                entities.AddRange(calloutOrderEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Copies only CalloutId and OrderId; a null value leaves the stored row unchanged.
        /// </summary>
        private void Update(CalloutOrderEntity entity, CalloutOrderEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.CalloutId = value.CalloutId;
            entity.OrderId = value.OrderId;
        }
    }
}
