/*
 * Both methods send a fixed SQL text through the data context's QueryWrapper and bind the order id
 * to the query's single placeholder. They return the rows as OrderServiceView objects. The two
 * queries are identical except that the second also filters on IsRefunded = 0. The only shared
 * state is the injected context, and no call order is needed once the service is constructed.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    /// <summary>
    /// Reads an order's services from the local store, joined with the service catalogue for code,
    /// name and Plu.
    /// </summary>
    internal class OrderServiceCacheService : IOrderServiceCacheService
    {
        #region properties
        /// <summary>
        /// Set once by the constructor. Both methods run their query through this context's
        /// QueryWrapper.
        /// </summary>
        private readonly IDataContextService _dataContextService;
        /// <summary>
        /// The LEFT JOIN keeps order-service rows even when no Services row has a matching Id. For
        /// such rows Code, Name and Plu come back null while the other columns are still filled.
        /// Each column is aliased, so its result name does not depend on the table prefix.
        /// </summary>
        private readonly string GetAllOrderServicesQuery = @"SELECT
            orderservice.Id as Id,
            orderservice.OrderId as OrderId,
            orderservice.ServiceId as ServiceId,
            service.Code as Code,
            service.Name as Name,
            service.Plu as Plu,
            orderservice.Price as Price,
            orderservice.Amount as Amount,
            orderservice.DiscountAmount as DiscountAmount,
            orderservice.IsRefunded as IsRefunded,
            orderservice.OrderRefundId as OrderRefundId,
            orderservice.WorkingDays as WorkingDays,
            orderservice.IsDiscountAllowed as IsDiscountAllowed,
            orderservice.Questions as Questions
            FROM OrderService orderservice
            LEFT JOIN Services service ON (service.Id = orderservice.ServiceId)
            WHERE orderservice.OrderId = ?";
        /// <summary>
        /// This is the same select as the query above, plus IsRefunded = 0. Rows with any other
        /// IsRefunded value are dropped, so an order whose services are all refunded yields no rows
        /// here.
        /// </summary>
        private readonly string GetNotRefundedOrderServicesQuery = @"SELECT
            orderservice.Id as Id,
            orderservice.OrderId as OrderId,
            orderservice.ServiceId as ServiceId,
            service.Code as Code,
            service.Name as Name,
            service.Plu as Plu,
            orderservice.Price as Price,
            orderservice.Amount as Amount,
            orderservice.DiscountAmount as DiscountAmount,
            orderservice.IsRefunded as IsRefunded,
            orderservice.OrderRefundId as OrderRefundId,
            orderservice.WorkingDays as WorkingDays,
            orderservice.IsDiscountAllowed as IsDiscountAllowed,
            orderservice.Questions as Questions
            FROM OrderService orderservice
            LEFT JOIN Services service ON (service.Id = orderservice.ServiceId)
            WHERE orderservice.OrderId = ? AND orderservice.IsRefunded = 0";
        #endregion

        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        public OrderServiceCacheService(IDataContextService dataContextService)
        {
            // The context is only stored here, and no query runs during construction.
            _dataContextService = dataContextService;
        }
        #endregion

        #region methods

        /// <summary>
        /// Get all order services
        /// </summary>
        /// <param name="orderId">order identifier</param>
        /// <returns>list of order services</returns>
        public Task<List<OrderServiceView>> GetAllOrderServices(string orderId)
        {
            // The ? placeholder is bound to orderId, so the id never becomes part of the SQL text.
            return _dataContextService.QueryWrapper.QueryAsync<OrderServiceView>(GetAllOrderServicesQuery, orderId);
        }

        /// <summary>
        /// Get not refunded order services
        /// </summary>
        /// <param name="orderId">order identifier</param>
        /// <returns>not refund order services</returns>
        public Task<List<OrderServiceView>> GetNotRefundedOrderServices(string orderId)
        {
            // The task from QueryAsync is returned without being awaited here, so the caller
            // receives its result or its failure when it awaits.
            return _dataContextService.QueryWrapper.QueryAsync<OrderServiceView>(GetNotRefundedOrderServicesQuery, orderId);
        }
        #endregion
    }
}
