/*
 * Keeps the local order-question table in step with incoming data by deleting rows by order id and
 * upserting rows by question id. Both public methods first take the same single-permit semaphore,
 * so on one instance a delete and an upsert never overlap. InsertOrUpdate loads the rows that
 * already exist, copies the incoming values onto them through Update and writes them back, then
 * inserts whatever is left in the input list.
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
    public class OrderQuestionEntitySyncService : IOrderQuestionEntitySyncService
    {
        #region properties
        private readonly IDataContextService _context;
        /// <summary>
        /// Single permit shared by Delete and InsertOrUpdate; it is released in finally, so an
        /// early return or a failed repository call still frees it for the next caller.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);
        #endregion

        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="context"></param>
        public OrderQuestionEntitySyncService(IDataContextService context)
        {
            _context = context;
        }
        #endregion

        #region methods

        /// <summary>
        /// Deletthe order question entities
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public async Task Delete(List<string> orderIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // A null or empty list means there is nothing to delete, and the repository is not
                // called.
                if (orderIds == null || !orderIds.Any())
                {
                    return;
                }

                await _context.OrdersQuestionsRepository.DeleteAsync(x => orderIds.Contains(x.OrderId));
            }
            finally
            {
                _blocker.Release();
            }

        }

        /// <summary>
        /// Adding or updateing an entity to the database
        /// </summary>
        /// <param name="orderQuestionEntities"></param>
        /// <returns></returns>
        public async Task<List<OrderQuestionEntity>> InsertOrUpdate(List<OrderQuestionEntity> orderQuestionEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                var entities = new List<OrderQuestionEntity>();
                // Null or empty input returns a new empty list without touching the database.
                if (orderQuestionEntities == null || !orderQuestionEntities.Any())
                {
                    return entities;
                }

                // The ids are grouped by Batch(999), and each group becomes its own GetAll query;
                // Task.WhenAll runs them together and the results are flattened into the list of
                // rows already stored.
                var tasks = orderQuestionEntities.Select(x => x.Id).Batch(999)
                                                 .Select(async x => await _context.OrdersQuestionsRepository.GetAll(y => x.Contains(y.Id)));
                var result = await Task.WhenAll(tasks);
                entities = result.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // FirstOrDefault takes the first incoming item with the same id, so when
                        // ids repeat only the first item's values are applied.
                        Update(entity, orderQuestionEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }
                    await _context.OrdersQuestionsRepository.UpdateAll(entities);
                    // This removes the updated items from the caller's own list, so afterwards
                    // that list holds only the inserted items. For example, with input A, B, C
                    // where A and C are stored, A and C are updated, B is inserted, and the method
                    // returns A, C, B.
                    orderQuestionEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }
                await _context.OrdersQuestionsRepository.InsertAllAsync(orderQuestionEntities).ConfigureAwait(false);
                entities.AddRange(orderQuestionEntities);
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
        private void Update(OrderQuestionEntity entity, OrderQuestionEntity value)
        {
            // Fields are copied one by one onto the stored row and Id is left unchanged; with no
            // match, the row keeps the values it was loaded with.
            if (value == null)
            {
                return;
            }
            entity.OrderId = value.OrderId;
            entity.Answer = value.Answer;
            entity.Question = value.Question;
            entity.ExtId = value.ExtId;
            entity.InfoOnly = value.InfoOnly;
        }
        #endregion
    }
}
