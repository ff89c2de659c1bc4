/*
 * Reads callouts from SQLite for screens and lookups. List and single views come from raw SQL
 * through QueryWrapper, with `?` placeholders bound in argument order. Entity lookups go through
 * the Callouts and CalloutOrders repositories. GetCalloutByOrderId chains two of these: it
 * resolves the order's link row, then loads the callout by that link's CalloutId. The only state
 * is the injected data context service, which owns the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    class CalloutCacheService : ICalloutCacheService
    {
        /// <summary>
        /// Source of both the raw query wrapper and the typed repositories used below.
        /// </summary>
        private readonly IDataContextService _dataContextService;

        /// <summary>
        /// {0} receives an optional extra status filter. Dates are compared as ticks, and the
        /// subquery counts orders per callout.
        /// </summary>
        private const string GetCalloutsQuery =
            @"Select
callout.Id as Id,
address.Description as Address,
callout.SheduledDateTime as ScheduleDate,
(Select count(*) from CalloutOrders where CalloutOrders.CalloutId = callout.Id) as PatientsCount,
address.Longitude as Lon,
address.Latitude as Lat,
callout.Status as CalloutStatus,
callout.ExecutionDateTime as ExecutionDateTime
from Callouts callout
left join Addresses address on(callout.AddressId = address.Id)
Where callout.SheduledDateTime > ? and callout.SheduledDateTime < ?{0}
GROUP By callout.Id";

        /// <summary>
        /// Same columns as the list query, but limited to a single callout id.
        /// </summary>
        private const string GetCalloutViewQuery =
            @"select callout.Id as Id,
address.Description as Address,
callout.SheduledDateTime as ScheduleDate,
(Select count(*) from CalloutOrders where CalloutOrders.CalloutId = callout.Id) as PatientsCount,
address.Longitude as Lon,
address.Latitude as Lat,
callout.Status as CalloutStatus,
callout.ExecutionDateTime as ExecutionDateTime
from Callouts callout
left join Addresses address on(callout.AddressId = address.Id)
Where callout.Id = ?
GROUP By callout.Id
            ";

        /// <summary>
        /// Detail projection for one callout: totals and address fields with no order count and no
        /// GROUP BY. Its aliases must match OpenCalloutView property names for mapping.
        /// </summary>
        private const string GetCalloutQuery =
            @"select 
callout.Id as Id,
callout.CreationDateTime as CreationDateTime,
callout.Status as Status,
callout.SheduledDateTime as SheduledDateTime,
callout.OrdersTotalAmount as OrdersTotalAmount,
callout.ServicesTotalAmount as ServicesTotalAmount,
callout.TotalAmount as TotalAmount,
address.Description as Address,
address.BuildingName as BuildingName,
address.BuildingNumber as BuildingNumber,
address.Comment as AddressComment
from Callouts callout
left join Addresses address on (callout.AddressId = address.Id)
where callout.Id = ?";

        public CalloutCacheService(IDataContextService  dataContextService)
        {
            _dataContextService = dataContextService;
        }

        /// <summary>
        /// The window runs from selectedDate's ticks to the ticks one day later, and both
        /// comparisons are strict. For a midnight date, a callout scheduled exactly at that
        /// midnight or at the next one is left out. If selectedDate has a time part, the window
        /// starts at that time rather than at midnight.
        /// </summary>
        public async Task<List<CalloutView>> GetCallouts(DateTime selectedDate, bool withFinished)
        {
            // With finished callouts excluded, only status values below 3 remain.
            var statusQuery = withFinished ? string.Empty : " AND callout.Status < 3";
            // string.Format only fills {0}, with either nothing or the status clause. The two tick
            // values then bind to the two `?` placeholders, lower bound first.
            return await _dataContextService.QueryWrapper.QueryAsync<CalloutView>(
                    string.Format(GetCalloutsQuery, statusQuery),
                    selectedDate.Ticks,
                    selectedDate.AddDays(1).Ticks);
        }

        public async Task<OpenCalloutView> GetCallout(string calloutId)
        {
            // This orders query's result is not used; only the callout row below is returned.
            await _dataContextService.CalloutOrdersRepository.GetAll(x => x.CalloutId == calloutId);
            var result = await _dataContextService.QueryWrapper.QueryAsync<OpenCalloutView>(GetCalloutQuery, calloutId);
            // Null when no callout has this id.
            return result.FirstOrDefault();
        }

        public async Task<CalloutView> GetCalloutView(string  calloutId)
        {
            // Returns the first matching row, or null when the id is unknown.
            var result = await _dataContextService.QueryWrapper.QueryAsync<CalloutView>(GetCalloutViewQuery, calloutId);
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Returns the repository's Get result for a matching Id.
        /// </summary>
        public Task<CalloutEntity> GetCalloutEntity(string id) =>
            _dataContextService.CalloutsRepository.Get(x => x.Id == id);

        /// <summary>
        /// Returns null when no order link exists for the given order id.
        /// </summary>
        public async Task<CalloutEntity> GetCalloutByOrderId(string orderId)
        {
            // Looks up the CalloutOrders link row that ties this order to its callout.
            var calloutOrder = await _dataContextService.CalloutOrdersRepository.Get(x => x.OrderId == orderId);
            if (calloutOrder == null)
            {
                return null;
            }

            // Reuses the id lookup, so a link whose callout row is gone yields whatever
            // GetCalloutEntity returns for a missing id.
            return await GetCalloutEntity(calloutOrder.CalloutId);
        }

        public Task<List<CalloutEntity>> GetAllCallouts() => _dataContextService.CalloutsRepository.GetAll();
    }
}
