/*
 * Writes callout-to-service link rows during sync, with the same shape as the order-link writer.
 * Delete and InsertOrUpdate share one semaphore, so they are serialised per instance. Delete
 * removes every link of the given callouts. InsertOrUpdate reads the stored rows matching the
 * incoming ids, overwrites their fields and saves them, then inserts the rest. It returns the
 * updated and inserted rows in that order.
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
    internal class CalloutServiceEntitySyncService : ICalloutServiceEntitySyncService
    {
        private readonly IDataContextService _dataContext;

        /// <summary>
        /// One permit, so the two public methods never overlap on this instance; each releases it
        /// in finally, even on an early return or an exception.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public CalloutServiceEntitySyncService(IDataContextService dataContext)
        {
            _dataContext = dataContext;
        }

        public async Task Delete(List<string> calloutIds)
        {
            await _blocker.WaitAsync();
            
            try
            {
                if (calloutIds == null || !calloutIds.Any())
                {
                    return;
                }

                // The filter uses CalloutId, so all service links of each listed callout are
                // removed, whatever their own ids.
                await _dataContext.CalloutServiceRepository.DeleteAsync(x => calloutIds.Contains(x.CalloutId));
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Removes matched items from the caller's list, so the list passed in ends up holding only
        /// the newly inserted rows.
        /// </summary>
        public async Task<List<CalloutServiceEntity>> InsertOrUpdate(List<CalloutServiceEntity> calloutServiceEntities)
        {
            await _blocker.WaitAsync();
            
            try
            {
                var entities = new List<CalloutServiceEntity>();
            
                if (calloutServiceEntities == null || !calloutServiceEntities.Any())
                {
                    return entities;
                }

                // Existing rows are fetched with one query per id group from Batch(999); the group
                // queries run concurrently and their results are flattened next.
                var batches = await Task.WhenAll(calloutServiceEntities.Select(x => x.Id).Batch(999).Select(x => _dataContext.CalloutServiceRepository.GetAll(y => x.Contains(y.Id)))).ConfigureAwait(false);
                entities = batches.SelectMany(d => d).ToList();
                
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // Rows come back from the store by Id, so a matching input always exists
                        // here; the null guard in Update is only a fallback.
                        Update(entity, calloutServiceEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _dataContext.CalloutServiceRepository.UpdateAll(entities);
                    // Prevents double writes: without this, the rows just updated would also be
                    // inserted on the next step.
                    calloutServiceEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _dataContext.CalloutServiceRepository.InsertAllAsync(calloutServiceEntities).ConfigureAwait(false);

                // Example: inputs X and Y with X stored gives [X updated, Y inserted].
                entities.AddRange(calloutServiceEntities);
                
                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Overwrites only CalloutId and ServiceId on the stored row.
        /// </summary>
        private void Update(CalloutServiceEntity entity, CalloutServiceEntity value)
        {
            if (value == null)
            {
                return;
            }
            
            entity.CalloutId = value.CalloutId;
            entity.ServiceId = value.ServiceId;
        }
    }
}
