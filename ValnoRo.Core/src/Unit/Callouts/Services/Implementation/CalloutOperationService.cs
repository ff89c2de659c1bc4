/*
 * Applies edits to a callout: its services, its orders, and closing it. Each public method calls
 * the server API first, then mirrors the change in local SQLite tables through the sync and data
 * context services, and finally raises hub notifications so views can refresh totals or rows.
 * UpdateCalloutServices, CloseCallout and the two add-order methods stop only on
 * ApiResult.ServerError. DeleteOrderFromCallout stops on any unsuccessful result. Callout totals
 * are kept as OrdersTotalAmount plus ServicesTotalAmount. The two add-order methods share the same
 * id and link preparation and differ only in their last step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Common.Network.Rest.Enums;
using ValnoRo.Core.Unit.Autocomplete.Models;
using ValnoRo.Core.Unit.Callouts.API.Abstractions;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.DTO;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Mappers;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using SQLite;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    internal class CalloutOperationService : ICalloutOperationService
    {
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly ICalloutsApiService _calloutsApiService;
        private readonly ICalloutCacheService _calloutCacheService;
        private readonly IInternalNotificationHubService _notificationHubService;
        private readonly IDataContextService _dataContextService;
        private readonly IOrderOperationService _orderOperationService;
        private readonly ICalloutOrderCacheService _calloutOrderCacheService;
        private readonly IOrderCacheService _orderCacheService;


        /// <summary>
        /// Used by CloseCallout. The status is written as the literal 3, and the parameters must be
        /// given in order: execution time first, then callout id.
        /// </summary>
        private const string SetFinishedCalloutQuery =
            @"UPDATE Callouts
            SET Status = 3, ExecutionDateTime = ?
            WHERE Id = ?
            ";

        /// <summary>
        /// Removes only the link row for one callout and order pair. The order's own rows are
        /// deleted separately through the sync services.
        /// </summary>
        private const string DeleteCalloutOrderQuery =
            @"DELETE
                FROM CalloutOrders
                WHERE CalloutId = ? AND OrderId = ?
            ";

        public CalloutOperationService(ISyncDataContextService syncDataContextService,
            ICalloutsApiService calloutsApiService,
            ICalloutCacheService calloutCacheService,
            IInternalNotificationHubService notificationHubService,
            IDataContextService dataContextService,
            IOrderOperationService orderOperationService,
            ICalloutOrderCacheService calloutOrderCacheService,
            IInternalNotificationHubService internalNotificationsService,
            IOrderCacheService orderCacheService)
        {
            _syncDataContextService = syncDataContextService;
            _calloutsApiService = calloutsApiService;
            _calloutCacheService = calloutCacheService;
            _notificationHubService = notificationHubService;
            _dataContextService = dataContextService;
            _orderOperationService = orderOperationService;
            _calloutOrderCacheService = calloutOrderCacheService;
            _orderCacheService = orderCacheService;
        }

        /// <summary>
        /// Replaces the callout's whole service set with the given items and recomputes its totals
        /// from their prices.
        /// </summary>
        public async Task<TryResult<string>> UpdateCalloutServices(string calloutId,
            List<CalloutServiceAutocompleteItem> calloutServices)
        {
            // These ids go to the server and are reused below to rebuild the local link rows, so
            // both sides get the same set.
            var calloutServiceIds = calloutServices.Select(x => x.Id).ToList();
            // The server is called before the local lookup, so a visit missing from the cache is
            // still edited remotely. Only a server error stops here; a queued (offline) edit is
            // applied locally.
            var calloutResult = await _calloutsApiService.EditCalloutServices(new EditCalloutData(calloutId, calloutServiceIds));
            if (!calloutResult.OperationSucceeded && calloutResult.ApiResult == ApiResult.ServerError)
            {
                return TryResult.Create(false, calloutResult.ErrorKey);
            }


            // Example: services priced 30 and 20 with OrdersTotalAmount 100 give
            // ServicesTotalAmount 50 and TotalAmount 150. An empty list gives 0, so TotalAmount
            // falls back to the orders total.
            var calloutServicesAmount = calloutServices.Sum(x => x.Price);
            // Read after the server call, so a missing local callout returns callout_not_found
            // even though the server edit was already sent.
            var callout = await _calloutCacheService.GetCalloutEntity(calloutId);

            if (callout == null)
            {
                return TryResult.Create(false, "callout_not_found");
            }

            callout.ServicesTotalAmount = calloutServicesAmount;
            callout.TotalAmount = callout.OrdersTotalAmount + calloutServicesAmount;
            await _syncDataContextService.CalloutEntitySyncService.InsertOrUpdateWithoutTime(new List<CalloutEntity>
                {callout});

            // Delete is given the callout id before the new rows are inserted, so a service
            // dropped from the list does not keep an old link row.
            await _syncDataContextService.CalloutServiceEntitySyncService.Delete(new List<string> {calloutId});
            await _syncDataContextService.CalloutServiceEntitySyncService.InsertOrUpdate(
                CalloutServiceMapper.ToEntities(calloutServiceIds, calloutId));


            // Sends all three amounts so listeners can update totals without rereading the
            // callout.
            _notificationHubService.CalloutSumUpdated(new CalloutSum
            {
                CalloutId = calloutId,
                CalloutServicesAmount = calloutServicesAmount,
                OrdersTotalAmount = callout.OrdersTotalAmount,
                TotalAmount = callout.TotalAmount
            });

            // A success carries an empty error key.
            return TryResult.Create(true, string.Empty);
        }

        /// <summary>
        /// Any unsuccessful API result stops this method before local changes, so a queued result
        /// does not delete anything locally.
        /// </summary>
        public async Task<TryResult<string>> DeleteOrderFromCallout(string calloutId, string orderId)
        {
            var calloutOrderResult = await _calloutsApiService.DeleteOrderFromCallout(
                new DeleteOrderFromCalloutData(calloutId, orderId));

            if (!calloutOrderResult.OperationSucceeded)
            {
                return TryResult.Create(false, calloutOrderResult.ErrorKey);
            }

            // The order is read before its rows are deleted because its Amount is needed below to
            // lower the callout total.
            var order = await _orderCacheService.GetFullOrderView(orderId);

            // Removes the link by the callout and order pair, with parameters in the same order as
            // the query's placeholders.
            await _dataContextService.CalloutOrdersRepository.ExecuteAsync(DeleteCalloutOrderQuery,
                new object[] {calloutId, orderId});

            // Each of the four deletes is keyed by the order id, clearing the order row and its
            // service, tube and question rows.
            await _syncDataContextService.OrderEntitySyncService.Delete(new List<string> {orderId});
            await _syncDataContextService.OrderServiceEntitySyncService.Delete(new List<string> {orderId});
            await _syncDataContextService.OrderTubeEntitySyncService.Delete(new List<string> {orderId});
            await _syncDataContextService.OrderQuestionEntitySyncService.Delete(new List<string> {orderId});

            var callout = await _calloutCacheService.GetCalloutEntity(calloutId);
            if (callout != null)
            {
                // Example: OrdersTotalAmount 100, ServicesTotalAmount 50 and an order Amount of 40
                // give OrdersTotalAmount 60 and TotalAmount 110.
                callout.OrdersTotalAmount = callout.OrdersTotalAmount - order.Amount;
                callout.TotalAmount = callout.OrdersTotalAmount + callout.ServicesTotalAmount;
                await _syncDataContextService.CalloutEntitySyncService.InsertOrUpdateWithoutTime(
                    new List<CalloutEntity> {callout});
                _notificationHubService.CalloutSumUpdated(new CalloutSum
                {
                    CalloutId = callout.Id,
                    CalloutServicesAmount = callout.ServicesTotalAmount,
                    OrdersTotalAmount = callout.OrdersTotalAmount,
                    TotalAmount = callout.TotalAmount
                });
            }

            // The view is read after the local writes, so the change event carries the updated
            // totals. It is sent even when no callout entity was found above.
            _notificationHubService.CalloutChanged(await _calloutCacheService.GetCalloutView(calloutId));

            return TryResult.Create(true, string.Empty);
        }

        public async Task<TryResult<string>> CloseCallout(string calloutId, welbeTra.Core.Units.Payments.Models.PaymentType paymentType)
        {
            // One timestamp is taken so the server and the local row record the same execution
            // time.
            var executionDateTime = DateTime.Now;
            var calloutResult = await _calloutsApiService.CloseCallout(new CloseCalloutData
            {
                Id = calloutId,
                Type = paymentType,
                DateTime = executionDateTime
            });

            // Only a server error stops here; a queued (offline) close still marks the visit
            // finished locally.
            if (!calloutResult.OperationSucceeded && calloutResult.ApiResult == ApiResult.ServerError)
            {
                return TryResult.Create(false, calloutResult.ErrorKey);
            }

            // Marks the callout finished locally with the same time sent to the server.
            await _dataContextService.CalloutsRepository.ExecuteAsync(SetFinishedCalloutQuery,
                new object[] {executionDateTime, calloutId});
            
            _notificationHubService.CalloutChanged(await _calloutCacheService.GetCalloutView(calloutId));

            return TryResult.Create(true, string.Empty);
        }

        /// <summary>
        /// Prepares the order and its children, sends them to the server, links the order to the
        /// callout locally, and saves the order through SaveOrderToDb.
        /// </summary>
        public async Task<TryResult<string>> SaveAddOrderToCallout(Order order, List<OrderServicePOCO> orderServices,
            List<PreanalyticTube> preanalyticsTubes, List<PreanalyticQuestion> preanalyticsQuestions, double prevPrice,
            string calloutId)
        {
            // Items without an id get a new GUID, and every item is given this order's id before
            // mapping, so the DTOs carry both values.
            foreach (var orderService in orderServices)
            {
                if (string.IsNullOrEmpty(orderService.Id))
                {
                    orderService.Id = Guid.NewGuid().ToString();
                }

                orderService.OrderId = order.Id;
            }


            order.OrdersServices = OrderServiceMapper.PocosToDtos(orderServices);
            
            
            // A null list leaves order.Tubes unchanged. Otherwise tubes without an id get a GUID
            // before the list is attached.
            if(preanalyticsTubes != null)
            {
                foreach (var tube in preanalyticsTubes)
                {
                    if (string.IsNullOrEmpty(tube.Id))
                    {
                        tube.Id = Guid.NewGuid().ToString();
                    }
                }

                order.Tubes = preanalyticsTubes;
            }
            if(preanalyticsQuestions != null)
            {
                foreach (var question in preanalyticsQuestions)
                {
                    if (string.IsNullOrEmpty(question.Id))
                    {
                        question.Id = Guid.NewGuid().ToString();
                    }
                }

                order.Questions = preanalyticsQuestions;
            }

            // The order is sent with its attached services, tubes and questions, so the id
            // assignment above must run first.
            var calloutResult = await _calloutsApiService.AddOrderToCallout(new AddOrderToCalloutData(calloutId, order));
            if (!calloutResult.OperationSucceeded && calloutResult.ApiResult == ApiResult.ServerError)
            {
                return TryResult.Create(false, calloutResult.ErrorKey);
            }
            
            // Returns every link row of the callout, with a new row added only if this order is
            // not linked yet. The whole list is then written back.
            var calloutOrders = await CheckPreviousOrders(calloutId, order.Id);
            await _syncDataContextService.CalloutOrderEntitySyncService.InsertOrUpdate(calloutOrders);
            await _orderOperationService.SaveOrderToDb(order, prevPrice);

            return TryResult.Create(true, string.Empty);
        }
        
        /// <summary>
        /// Same preparation, server call and linking as SaveAddOrderToCallout. Only the last step
        /// differs: the prepared lists go to ProceedOrder as well as the order.
        /// </summary>
        public async Task<TryResult<string>> ProceedAddOrderToCallout(Order order, List<OrderServicePOCO> orderServices,
            List<PreanalyticTube> preanalyticsTubes, List<PreanalyticQuestion> preanalyticsQuestions, double prevPrice,
            string calloutId)
        {
            foreach (var orderService in orderServices)
            {
                if (string.IsNullOrEmpty(orderService.Id))
                {
                    orderService.Id = Guid.NewGuid().ToString();
                }

                orderService.OrderId = order.Id;
            }


            order.OrdersServices = OrderServiceMapper.PocosToDtos(orderServices);
            if(preanalyticsTubes != null)
            {
                foreach (var tube in preanalyticsTubes)
                {
                    if (string.IsNullOrEmpty(tube.Id))
                    {
                        tube.Id = Guid.NewGuid().ToString();
                    }
                }

                order.Tubes = preanalyticsTubes;
            }

            if(preanalyticsQuestions != null)
            {
                foreach (var question in preanalyticsQuestions)
                {
                    if (string.IsNullOrEmpty(question.Id))
                    {
                        question.Id = Guid.NewGuid().ToString();
                    }
                }

                order.Questions = preanalyticsQuestions;
            }

            var calloutResult = await _calloutsApiService.AddOrderToCallout(new AddOrderToCalloutData(calloutId, order));
            if (!calloutResult.OperationSucceeded && calloutResult.ApiResult == ApiResult.ServerError)
            {
                return TryResult.Create(false, calloutResult.ErrorKey);
            }

            var calloutOrders = await CheckPreviousOrders(calloutId, order.Id);
            await _syncDataContextService.CalloutOrderEntitySyncService.InsertOrUpdate(calloutOrders);
            await _orderOperationService.ProceedOrder(order, orderServices, preanalyticsTubes, preanalyticsQuestions, prevPrice);

            return TryResult.Create(true, string.Empty);
        }

        /// <summary>
        /// Calling this twice for the same pair adds no second link. Existing rows keep their ids,
        /// and a new GUID is made only when no row matches both ids.
        /// </summary>
        private async Task<List<CalloutOrderEntity>> CheckPreviousOrders(string calloutId, string orderId)
        {
            var calloutOrders = await _calloutOrderCacheService.GetCalloutOrders(calloutId);

            // A null or empty result is replaced by a fresh list so the new link can be added to
            // it.
            if (calloutOrders == null || !calloutOrders.Any())
            {
                calloutOrders = new List<CalloutOrderEntity>();
            }

            var calloutOrder = calloutOrders.FirstOrDefault(x => x.OrderId == orderId && x.CalloutId == calloutId);
            if (calloutOrder == null)
            {
                calloutOrders.Add(new CalloutOrderEntity
                {
                    Id = Guid.NewGuid().ToString(),
                    CalloutId = calloutId,
                    OrderId = orderId
                });
            }
            
            return calloutOrders;
        }
    }
}
