/*
 * Synchronises callout records with the local store behind a one-slot semaphore, so within one
 * instance Delete, InsertOrUpdate and InsertOrUpdateWithoutTime never reach the repository at the
 * same time. The two upsert methods load the stored rows whose Id matches an incoming item and
 * copy the incoming fields onto them. They then update those rows, remove the matched items from
 * the caller's list and insert whatever is left. The returned list holds the updated rows followed
 * by the inserted items. The WithoutTime variant keeps each stored row's Updated value and sets
 * Updated to 0 on new rows before they are inserted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    class CalloutEntitySyncService : ICalloutEntitySyncService
    {
        private readonly IDataContextService _context;
        /// <summary>
        /// An initial count of 1 makes this a mutex. Each public method acquires it before the
        /// empty-input check and releases it in finally, so early returns and exceptions still free
        /// it.
        /// </summary>
        readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public CalloutEntitySyncService
            (
                IDataContextService context
            )
        {
            _context = context;
        }

        public async Task Delete(List<string> calloutIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // Null or empty input returns without any repository call.
                if (calloutIds == null || !calloutIds.Any())
                {
                    return;
                }
                // Deletes every stored row whose Id appears in the list, using the repository's
                // predicate delete.
                await _context.CalloutsRepository.DeleteAsync(x => calloutIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<CalloutEntity>> InsertOrUpdate(List<CalloutEntity> calloutEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<CalloutEntity>();
                if (calloutEntities == null || !calloutEntities.Any())
                {
                    return entities;
                }

                // These are the Ids of the incoming items, used to find which of them already
                // exist in storage.
                var ids = calloutEntities.Select(x => x.Id);

                entities = await _context.CalloutsRepository.GetAll(x => ids.Contains(x.Id))
                                                            .ConfigureAwait(false);
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // Each stored row is paired with the first incoming item that has the same
                        // Id. When several incoming items share an Id, only the first one is
                        // copied onto the stored row.
                        Update(entity, calloutEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.CalloutsRepository.UpdateAll(entities);

                    // This changes the caller's list: every item whose Id matched a stored row is
                    // removed, so only new items remain to be inserted. Example: incoming Ids A,
                    // B, C with A already stored → A is updated and the list becomes B, C, which
                    // are then inserted.
                    calloutEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.CalloutsRepository.InsertAllAsync(calloutEntities)
                              .ConfigureAwait(false);

                // The result lists the updated stored rows first, then the inserted items, which
                // are the same instances the caller passed in.
                entities.AddRange(calloutEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }


        public async Task<List<CalloutEntity>> InsertOrUpdateWithoutTime(List<CalloutEntity> calloutEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<CalloutEntity>();
                if (calloutEntities == null || !calloutEntities.Any())
                {
                    return entities;
                }

                var ids = calloutEntities.Select(x => x.Id);

                entities = await _context.CalloutsRepository.GetAll(x => ids.Contains(x.Id))
                                         .ConfigureAwait(false);
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // Copies the same fields as Update except Updated, so stored rows keep
                        // their existing Updated value.
                        UpdateWithoutTime(entity, calloutEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.CalloutsRepository.UpdateAll(entities);

                    calloutEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                // New rows are inserted with Updated set to 0. Because the list holds the caller's
                // instances, the caller's objects are changed as well.
                ResetUpdatedTime(calloutEntities);
                await _context.CalloutsRepository.InsertAllAsync(calloutEntities)
                              .ConfigureAwait(false);

                entities.AddRange(calloutEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Sets Updated to 0 in place on each item.
        /// </summary>
        void ResetUpdatedTime(List<CalloutEntity> callouts)
        {
            foreach (var callout in callouts)
            {
                callout.Updated = 0;
            }
        }

        /// <summary>
        /// Copies the incoming field values, including Updated, onto the stored row. A null value,
        /// meaning no matching incoming item, leaves the row unchanged.
        /// </summary>
        void Update(CalloutEntity entity, CalloutEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.DepartmentId = value.DepartmentId;
            entity.CreatorId = value.CreatorId;
            entity.ResponsibleUserId = value.ResponsibleUserId;
            entity.Status = value.Status;
            entity.SheduledDateTime = value.SheduledDateTime;
            entity.CreationDateTime = value.CreationDateTime;
            entity.ExecutionDateTime = value.ExecutionDateTime;
            entity.AddressId = value.AddressId;
            entity.OrdersTotalAmount = value.OrdersTotalAmount;
            entity.ServicesTotalAmount = value.ServicesTotalAmount;
            entity.TotalAmount = value.TotalAmount;
            entity.Updated = value.Updated;
            entity.Status = value.Status;
        }

        void UpdateWithoutTime(CalloutEntity entity, CalloutEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.DepartmentId = value.DepartmentId;
            entity.CreatorId = value.CreatorId;
            entity.ResponsibleUserId = value.ResponsibleUserId;
            entity.Status = value.Status;
            entity.SheduledDateTime = value.SheduledDateTime;
            entity.CreationDateTime = value.CreationDateTime;
            entity.ExecutionDateTime = value.ExecutionDateTime;
            entity.AddressId = value.AddressId;
            entity.OrdersTotalAmount = value.OrdersTotalAmount;
            entity.ServicesTotalAmount = value.ServicesTotalAmount;
            entity.TotalAmount = value.TotalAmount;
            entity.Status = value.Status;
        }
    }
}
