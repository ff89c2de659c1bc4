/*
 * Writes order rows to the local repository in bulk, one call at a time per service instance. Both
 * upsert methods look up which incoming ids already exist, copy the incoming fields onto those
 * stored rows and save them with UpdateAll, then insert the remaining inputs with InsertAllAsync.
 * They differ only in LastUpdated: InsertOrUpdate carries it over from the input, while
 * InsertOrUpdateWithoutTime keeps the stored value on updated rows and sets it to 0 on inserted
 * ones. Delete removes rows whose Id is in the given list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    internal class OrderEntitySyncService : IOrderEntitySyncService
    {
        private readonly IDataContextService _context;

        /// <summary>
        /// Initial count 1 makes this a lock shared by all three public methods; it is not
        /// reentrant, so calling one of them from inside another on the same instance would wait
        /// forever.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public OrderEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> orderIds)
        {
            await _blocker.WaitAsync();

            try
            {
                // Null or empty input returns inside the try, so the finally block still releases
                // the semaphore.
                if (orderIds == null || !orderIds.Any())
                {
                    return;
                }

                await _context.OrdersRepository.DeleteAsync(x => orderIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<OrderEntity>> InsertOrUpdateWithoutTime(List<OrderEntity> orderEntities)
        {
            await _blocker.WaitAsync();
            try
            {
	            var entities = new List<OrderEntity>();
	
	            if (orderEntities == null || !orderEntities.Any())
	            {
		            return entities;
	            }

	            // The ids go through Batch(999) and one GetAll query is started per resulting
	            // group; Task.WhenAll runs them together and the next line flattens the result
	            // arrays into one list of stored rows.
	            var fetchedEntities = await Task.WhenAll(orderEntities.Select(x => x.Id).Batch(999).Select(x => _context.OrdersRepository.GetAll(y => x.Contains(y.Id))));
	            entities = fetchedEntities.SelectMany(d => d).ToList();
	            if (entities.Any())
	            {
		            foreach (var entity in entities)
		            {
			            // If the input holds the same id twice, only the first entry is copied
			            // onto the stored row.
			            UpdateWithoutTime(entity, orderEntities.FirstOrDefault(x => x.Id == entity.Id));
		            }

		            await _context.OrdersRepository.UpdateAll(entities);
		            // This mutates the caller's list: every entry whose id matched a stored row,
		            // duplicates included, is removed, leaving only rows to insert.
		            orderEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
	            }

	            // Runs after the removal, so only rows about to be inserted get LastUpdated 0;
	            // updated rows keep their stored value.
	            ResetUpdatedTime(orderEntities);
	            await _context.OrdersRepository.InsertAllAsync(orderEntities).ConfigureAwait(false);
	            // Example: inputs A and B with only A stored returns the stored A row (updated)
	            // followed by the input B object, now with LastUpdated 0.
	            entities.AddRange(orderEntities);
	            return entities;
            }
            finally
            {
	            _blocker.Release();
            }
        }

        /// <summary>
        /// Same flow as InsertOrUpdateWithoutTime, except existing rows take LastUpdated from the
        /// input and new rows are inserted with their own LastUpdated.
        /// </summary>
        public async Task<List<OrderEntity>> InsertOrUpdate(List<OrderEntity> orderEntities)
        {
            await _blocker.WaitAsync();
            try
            {
	            var entities = new List<OrderEntity>();
	
	            if (orderEntities == null || !orderEntities.Any())
	            {
		            return entities;
	            }

	            var fetchedEntities = await Task.WhenAll(orderEntities.Select(x => x.Id).Batch(999).Select(x => _context.OrdersRepository.GetAll(y => x.Contains(y.Id))));
	            entities = fetchedEntities.SelectMany(d => d).ToList();
	            if (entities.Any())
	            {
		            foreach (var entity in entities)
		            {
			            Update(entity, orderEntities.FirstOrDefault(x => x.Id == entity.Id));
		            }

		            await _context.OrdersRepository.UpdateAll(entities);
		            orderEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
	            }

	            await _context.OrdersRepository.InsertAllAsync(orderEntities).ConfigureAwait(false);
	            entities.AddRange(orderEntities);
	            return entities;
            }
            finally
            {
	            _blocker.Release();
            }
        }

        private void ResetUpdatedTime(List<OrderEntity> orders)
        {
            foreach (var item in orders)
            {
                item.LastUpdated = 0;
            }
        }

        /// <summary>
        /// Copies every listed field except Id; with a null value the entity is left as fetched and
        /// is still written back by UpdateAll.
        /// </summary>
        private void Update(OrderEntity entity, OrderEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.DepartmentId = value.DepartmentId;
            entity.CreatorId = value.CreatorId;
            entity.ResponsibleUserId = value.ResponsibleUserId;
            entity.Status = value.Status;
            entity.CreationDateTime = value.CreationDateTime;
            entity.ExecutionDateTime = value.ExecutionDateTime;
            entity.WebCode = value.WebCode;
            entity.OrderType = value.OrderType;
            entity.Barcode = value.Barcode;
            entity.DiscountId = value.DiscountId;
            entity.DiscountNumber = value.DiscountNumber;
            entity.PatientId = value.PatientId;
            entity.DoctorId = value.DoctorId;
            entity.Comment = value.Comment;
            entity.Amount = value.Amount;
            entity.WorkingDays = value.WorkingDays;
            entity.PaymentId = value.PaymentId;
            entity.Price = value.Price;
            entity.DiscountAmount = value.DiscountAmount;
            entity.RefundType = value.RefundType;
            entity.LastUpdated = value.LastUpdated;
            entity.SubstanceType = value.SubstanceType;
        }

        /// <summary>
        /// Matches Update field for field but leaves LastUpdated at the stored value.
        /// </summary>
        private void UpdateWithoutTime(OrderEntity entity, OrderEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.DepartmentId = value.DepartmentId;
            entity.CreatorId = value.CreatorId;
            entity.ResponsibleUserId = value.ResponsibleUserId;
            entity.Status = value.Status;
            entity.CreationDateTime = value.CreationDateTime;
            entity.ExecutionDateTime = value.ExecutionDateTime;
            entity.WebCode = value.WebCode;
            entity.OrderType = value.OrderType;
            entity.Barcode = value.Barcode;
            entity.DiscountId = value.DiscountId;
            entity.DiscountNumber = value.DiscountNumber;
            entity.PatientId = value.PatientId;
            entity.DoctorId = value.DoctorId;
            entity.Comment = value.Comment;
            entity.Amount = value.Amount;
            entity.WorkingDays = value.WorkingDays;
            entity.PaymentId = value.PaymentId;
            entity.Price = value.Price;
            entity.DiscountAmount = value.DiscountAmount;
            entity.RefundType = value.RefundType;
            entity.SubstanceType = value.SubstanceType;
        }
    }
}
