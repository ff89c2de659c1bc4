/*
 * Keeps the local order-service table in step with incoming data by deleting rows by order id and
 * upserting rows by their own id. Delete and InsertOrUpdate wait on one shared single-permit
 * semaphore, so on one instance they run strictly one after another. InsertOrUpdate queries the
 * rows that already exist, overwrites their fields from the matching incoming items through Update
 * and saves them. It then inserts the remaining items and returns the updated rows followed by the
 * inserted ones.
 */
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    /// <summary>
    /// Service used for sync entity
    /// </summary>
    internal class OrderServiceEntitySyncService : IOrderServiceEntitySyncService
    {
        #region properties
        private readonly IDataContextService _context;
        /// <summary>
        /// One permit only; every exit path of the public methods releases it in finally, including
        /// early returns and exceptions thrown by the repository.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);
        #endregion

        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="context"></param>
        public OrderServiceEntitySyncService(IDataContextService context)
        {
            _context = context;
        }
        #endregion

        #region methods

        /// <summary>
        /// Deletthe order service entities
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public async Task Delete(List<string> orderIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // Null or empty input returns at once, so no delete with an empty filter is ever
                // sent.
                if (orderIds == null || !orderIds.Any())
                {
                    return;
                }

                await _context.OrdersServicesRepository.DeleteAsync(x => orderIds.Contains(x.OrderId));
            }
            finally
            {
                _blocker.Release();
            }

        }

        /// <summary>
        /// Adding or updateing an entity to the database
        /// </summary>
        /// <param name="orderServiceEntities"></param>
        /// <returns></returns>
        public async Task<List<OrderServiceEntity>> InsertOrUpdate(List<OrderServiceEntity> orderServiceEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<OrderServiceEntity>();
                // Nothing to write, so an empty list is returned and no query runs.
                if (orderServiceEntities == null || !orderServiceEntities.Any())
                {
                    return entities;
                }

                // The ids are split by Batch(999) into groups, and each group is looked up in a
                // separate GetAll call; all lookups are awaited together and merged into one list
                // of existing rows.
                var tasks = orderServiceEntities.Select(x => x.Id).Batch(999)
                                                .Select(async x => await _context.OrdersServicesRepository.GetAll(y => x.Contains(y.Id)));
                var result = await Task.WhenAll(tasks);
                entities = result.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // When several incoming items share an id, only the first one found by
                        // FirstOrDefault is copied onto the stored row.
                        Update(entity, orderServiceEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }
                    await _context.OrdersServicesRepository.UpdateAll(entities);
                    // The caller's list is changed in place: every item whose id was just updated
                    // is removed, leaving only new items. For example, with input X, Y where Y
                    // already exists, Y is updated, X is inserted, and the result is Y, X.
                    orderServiceEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                await _context.OrdersServicesRepository.InsertAllAsync(orderServiceEntities).ConfigureAwait(false);
                entities.AddRange(orderServiceEntities);
                return entities;
            }
            finally
            {
                _blocker.Release();
            }

        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="value"></param>
        private void Update(OrderServiceEntity entity, OrderServiceEntity value)
        {
            // This copies the service, pricing, discount, refund, question and working-day fields;
            // Id is never overwritten, and a null value leaves the entity untouched.
            if (value == null)
            {
                return;
            }
            entity.ServiceId = value.ServiceId;
            entity.OrderId = value.OrderId;
            entity.Price = value.Price;
            entity.Amount = value.Amount;
            entity.DiscountAmount = value.DiscountAmount;
            entity.IsDiscountAllowed = value.IsDiscountAllowed;
            entity.IsRefunded = value.IsRefunded;
            entity.OrderRefundId = value.OrderRefundId;
            entity.Questions = value.Questions;
            entity.WorkingDays = value.WorkingDays;
        }
        #endregion
    }
}
