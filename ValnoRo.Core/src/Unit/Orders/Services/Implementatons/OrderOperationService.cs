/*
 * Coordinates order changes between the server and the local store. SaveOrder and ProceedOrder
 * first give blank-id order services, tubes and questions new GUIDs and attach them to the order,
 * send the order through the orders API, and then write the order and its children through the
 * sync services. For non-repeat orders the linked callout's order total is shifted by the price
 * change and its grand total recalculated, and hub notifications announce the new callout sum and
 * the updated order view. An invalid_barcode server error marks the order BarcodeFix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Common.Network.Rest.Enums;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.API.Abstractions;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.DTO;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Payments.API.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
	internal class OrderOperationService : IOrderOperationService
	{
		private readonly ISyncDataContextService _syncDataContextService;

		private readonly IInternalNotificationHubService _internalNotificationHubService;

		private readonly IOrderCacheService _orderCacheService;

		private readonly IOrderServiceCacheService _orderServiceCacheService;

		private readonly IOrdersApiService _ordersApiService;

		private readonly IPaymentApiService _paymentApiService;
		private readonly IProfileService _profileService;
		private readonly ICalloutCacheService _calloutCacheService;

		public OrderOperationService(
			IInternalNotificationHubService internalNotificationHubService,
			IOrderCacheService orderCacheService,
			IOrderServiceCacheService orderServiceCacheService,
			IOrdersApiService ordersApiService,
			ISyncDataContextService syncDataContextService,
			IPaymentApiService paymentApiService, 
			IProfileService profileService,
			ICalloutCacheService calloutCacheService
		)
		{
			_internalNotificationHubService = internalNotificationHubService;
			_orderCacheService = orderCacheService;
			_orderServiceCacheService = orderServiceCacheService;
			_ordersApiService = ordersApiService;
			_syncDataContextService = syncDataContextService;
			_paymentApiService = paymentApiService;
			_profileService = profileService;
			_calloutCacheService = calloutCacheService;
		}
		
		public async Task SaveOrder(
			Order order,
			List<OrderServicePOCO> orderServices,
			List<PreanalyticTube> preanalyticsTubes, 
			List<PreanalyticQuestion> preanalyticsQuestions,
			double prevPrice)
		{
			// orderServices must not be null, as the loop dereferences it; only blank ids get a
			// new GUID, so existing service rows keep their keys, and every item is pointed at
			// this order.
			foreach (var item in orderServices)
			{
				if (String.IsNullOrEmpty(item.Id)) item.Id = Guid.NewGuid().ToString();
				item.OrderId = order.Id;
			}

			order.OrdersServices = OrderServiceMapper.PocosToDtos(orderServices);

            // A null tube or question list leaves the order's current Tubes or Questions untouched
            // rather than clearing them.
            if (preanalyticsTubes != null)
			{
				foreach (var item in preanalyticsTubes)
				{
					if (String.IsNullOrEmpty(item.Id)) item.Id = Guid.NewGuid().ToString();
				}

                order.Tubes = preanalyticsTubes;
            }

            if (preanalyticsQuestions != null)
            {
	            foreach (var item in preanalyticsQuestions)
	            {
		            if (String.IsNullOrEmpty(item.Id)) item.Id = Guid.NewGuid().ToString();
	            }

	            order.Questions = preanalyticsQuestions;
            }

			// The server save comes first; if it throws, nothing is written locally and no
			// notification fires.
			await _ordersApiService.SaveOrder(order);
			
			await SaveOrderToDb(order, prevPrice);
		}

        /// <summary>
        /// prevPrice is subtracted from the callout's order total and the order's current Amount
        /// added, so it has to be the amount last counted there.
        /// </summary>
        public async Task SaveOrderToDb(Order order, double prevPrice)
        {
            // Each child group follows the same steps: its sync service's Delete gets the order
            // id, then the rows mapped from the order go to InsertOrUpdate.
            await _syncDataContextService.OrderServiceEntitySyncService.Delete(new List<String> { order.Id });
            var orderServiceEntities = OrderServiceMapper.ToEntities(order.OrdersServices);

            await _syncDataContextService.OrderServiceEntitySyncService.InsertOrUpdate(orderServiceEntities);

            // Uses the WithoutTime upsert, so the order's own LastUpdated is not written: a stored
            // row keeps its value.
            await _syncDataContextService.OrderEntitySyncService.InsertOrUpdateWithoutTime(new List<OrderEntity> { OrderMapper.ToEntity(order) });

            await _syncDataContextService.OrderTubeEntitySyncService.Delete(new List<String> { order.Id });
            var orderTubeEntities = OrderTubesMapper.ToEntities(order.Tubes, order.Id);
			await _syncDataContextService.OrderTubeEntitySyncService.InsertOrUpdate(orderTubeEntities);

            await _syncDataContextService.OrderQuestionEntitySyncService.Delete(new List<string> {order.Id});
            var orderQuestionEntities = OrderQuestionsMapper.ToEntities(order.Questions, order.Id);
            await _syncDataContextService.OrderQuestionEntitySyncService.InsertOrUpdate(orderQuestionEntities);
            
            // Repeat orders never touch callout totals.
            if (order.OrderType != OrderTypes.Repeat)
            {
	            CalloutEntity callout = await _calloutCacheService.GetCalloutByOrderId(order.Id);
	            // With no linked callout the totals are left alone and the OrderUpdated notice below
	            // is still raised.
	            if (callout != null)
	            {
		            // Example: callout order total 500, prevPrice 120, new Amount 150 gives 530;
		            // with a services total of 70, TotalAmount becomes 600.
		            callout.OrdersTotalAmount = callout.OrdersTotalAmount - prevPrice + order.Amount;
		            callout.TotalAmount = callout.OrdersTotalAmount + callout.ServicesTotalAmount;
	            
		            await _syncDataContextService.CalloutEntitySyncService.InsertOrUpdateWithoutTime(new List<CalloutEntity>
		            {
			            callout
		            });
	            
		            // The callout view is read after the upsert so the notice carries the new
		            // totals.
		            _internalNotificationHubService.CalloutChanged(await _calloutCacheService.GetCalloutView(callout.Id));
	            
		            _internalNotificationHubService.CalloutSumUpdated(new CalloutSum()
		            {
			            CalloutId = callout.Id,
			            CalloutServicesAmount = callout.ServicesTotalAmount,
			            OrdersTotalAmount = callout.OrdersTotalAmount,
			            TotalAmount = callout.TotalAmount
		            });
	            }
            }
            // Raised for every order type, after all local writes, so the view reflects the saved
            // rows.
            _internalNotificationHubService.OrderUpdated(await _orderCacheService.GetOrderView(order.Id));

        }

        public async Task ProceedOrder(
			Order order,
			List<OrderServicePOCO> orderServices,
			List<PreanalyticTube> preanalyticsTubes, 
			List<PreanalyticQuestion> preanalyticsQuestions,
			double prevPrice)
		{		
			foreach (var item in orderServices)
			{
				if (String.IsNullOrEmpty(item.Id)
				) item.Id = Guid.NewGuid().ToString();
				item.OrderId = order.Id;
			}
			if (preanalyticsTubes != null)
			{
				foreach (var item in preanalyticsTubes)
				{
					if (String.IsNullOrEmpty(item.Id)
					) item.Id = Guid.NewGuid().ToString();
				}

				order.Tubes = preanalyticsTubes;
			}
			if (preanalyticsQuestions != null)
			{
				foreach (var item in preanalyticsQuestions)
				{
					if (String.IsNullOrEmpty(item.Id)
					) item.Id = Guid.NewGuid().ToString();
				}

				order.Questions = preanalyticsQuestions;
			}
			
			order.OrdersServices = OrderServiceMapper.PocosToDtos(orderServices);
			
			// Order services, tubes and questions are all sent to the server, but only services
			// and the order row are stored locally on this path.
			TryOfflineApiResult<AddOrderResponse> result = await _ordersApiService.ProceedOrder(order);
			
			// Status becomes ProceededOrder whatever the outcome, other failures included; only a
			// server error with key invalid_barcode switches it to BarcodeFix.
			order.Status = OrderStatus.ProceededOrder;

			if (!result.OperationSucceeded && result.ApiResult == ApiResult.ServerError &&
			    result.ErrorKey == "invalid_barcode")
			{
				order.Status = OrderStatus.BarcodeFix;
			}

			if (order.OrderType != OrderTypes.Repeat)
			{
					
				// Unlike SaveOrderToDb, the callout is adjusted before the local order writes and
				// no CalloutChanged notice is raised, only CalloutSumUpdated.
				CalloutEntity callout = await _calloutCacheService.GetCalloutByOrderId(order.Id);
				// With no linked callout the totals are left alone; services and order are still
				// saved below.
				if (callout != null)
				{
					callout.OrdersTotalAmount = callout.OrdersTotalAmount - prevPrice + order.Amount;
					callout.TotalAmount = callout.OrdersTotalAmount + callout.ServicesTotalAmount;
				
					await _syncDataContextService.CalloutEntitySyncService.InsertOrUpdateWithoutTime(new List<CalloutEntity>
					{
						callout
					});	
				
					_internalNotificationHubService.CalloutSumUpdated(new CalloutSum()
					{
						CalloutId = callout.Id,
						CalloutServicesAmount = callout.ServicesTotalAmount,
						OrdersTotalAmount = callout.OrdersTotalAmount,
						TotalAmount = callout.TotalAmount
					});
				}
			}
			
			await _syncDataContextService.OrderServiceEntitySyncService.Delete(new List<String> { order.Id });
			// Service rows are mapped from the POCO list passed in, not from order.OrdersServices.
			var orderServiceEntities = OrderServiceMapper.ToEntities(orderServices);
			await _syncDataContextService.OrderServiceEntitySyncService.InsertOrUpdate(orderServiceEntities);

			await _syncDataContextService.OrderEntitySyncService.InsertOrUpdateWithoutTime(new List<OrderEntity> { OrderMapper.ToEntity(order) });

			_internalNotificationHubService.OrderUpdated(await _orderCacheService.GetOrderView(order.Id));
		}
		
		/// <summary>
		/// Sends a copy of a stored order to the server as a proceed call and stores its services
		/// locally; no callout update or notification happens here.
		/// </summary>
		public async Task RepeatOrder(OrderEntity orderEntity, List<OrderServicePOCO> orderServices)
		{
			foreach (var item in orderServices)
			{
				// Every service gets a new GUID even if it already had one, unlike SaveOrder and
				// ProceedOrder; no Delete runs before the insert below.
				item.Id = Guid.NewGuid().ToString();
				item.OrderId = orderEntity.Id;
			}
			
			// The new Order has no tubes or questions set, and its Id is the stored order's Id.
			var newOrder = new Order
			{
				Amount = orderEntity.Amount,
				Barcode = orderEntity.Barcode,
				Comment = orderEntity.Comment,
				CreationDateTime = orderEntity.CreationDateTime,
				CreatorId = orderEntity.CreatorId,
				DepartmentId = orderEntity.DepartmentId,
				DiscountAmount = orderEntity.DiscountAmount,
				DiscountId = orderEntity.DiscountId,
				DiscountNumber = orderEntity.DiscountNumber,
				DoctorId = orderEntity.DoctorId,
				ExecutionDateTime = orderEntity.ExecutionDateTime,
				Id = orderEntity.Id,
				OrderType = orderEntity.OrderType,
				PatientId = orderEntity.PatientId,
				PaymentId = orderEntity.PaymentId,
				Price = orderEntity.Price,
				RefundType = orderEntity.RefundType,
				ResponsibleUserId = orderEntity.ResponsibleUserId,
				Status = orderEntity.Status,
				WebCode = orderEntity.WebCode,
				WorkingDays = orderEntity.WorkingDays,
				OrdersServices = OrderServiceMapper.PocosToDtos(orderServices),
			};
			
			TryOfflineApiResult<AddOrderResponse> result = await _ordersApiService.ProceedOrder(newOrder);
			// Status changes only on the invalid_barcode error; otherwise the entity keeps its
			// stored status, unlike ProceedOrder.
			if (!result.OperationSucceeded && result.ApiResult == ApiResult.ServerError &&
			    result.ErrorKey == "invalid_barcode")
			{
				orderEntity.Status = OrderStatus.BarcodeFix;
			}

			await _syncDataContextService.OrderServiceEntitySyncService
				.InsertOrUpdate(OrderServiceMapper.ToEntities(orderServices));
			
			await _syncDataContextService.OrderEntitySyncService.InsertOrUpdateWithoutTime(new List<OrderEntity> { orderEntity });
		}

		/// <summary>
		/// Server delete runs before the local one, so a throwing API call leaves the local rows in
		/// place.
		/// </summary>
		public async Task DeleteOrder(String orderId)
		{
			await _ordersApiService.DeleteOrder(orderId);

			// Local deletes run one after another; if one throws, the remaining tables keep their
			// rows for this order.
			await _syncDataContextService.OrderServiceEntitySyncService.Delete(new List<string> { orderId });
			await _syncDataContextService.OrderEntitySyncService.Delete(new List<string> { orderId });
			await _syncDataContextService.OrderTubeEntitySyncService.Delete(new List<string> { orderId });
			await _syncDataContextService.OrderQuestionEntitySyncService.Delete(new List<string> { orderId });
		}

		public async Task FixOrderBarcode(Order order)
		{
			// Set before the call so a success stores ProceededOrder; only an invalid_barcode
			// server error turns it into BarcodeFix.
			order.Status = OrderStatus.ProceededOrder;
			// Only the id and barcode go to the server, while the whole order is mapped and stored
			// locally below.
			TryOfflineApiResult<AddOrderResponse> result = await _ordersApiService.UpdateOrderBarcode(order.Id, order.Barcode);
			if (!result.OperationSucceeded && result.ApiResult == ApiResult.ServerError &&
			    result.ErrorKey == "invalid_barcode")
			{
				order.Status = OrderStatus.BarcodeFix;
			}
			
			await _syncDataContextService.OrderEntitySyncService.InsertOrUpdateWithoutTime(new List<OrderEntity> { OrderMapper.ToEntity(order) });
			_internalNotificationHubService.OrderUpdated(await _orderCacheService.GetOrderView(order.Id));
		}
	}
}
