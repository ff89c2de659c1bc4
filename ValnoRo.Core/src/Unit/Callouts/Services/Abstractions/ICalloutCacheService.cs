/*
 * Declares async reads of cached callouts: a view list for a selected date with an option to
 * include finished ones, every entity, and single lookups by callout id or order id as a view or
 * an entity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Entities;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutCacheService
    {
        Task<List<CalloutView>> GetCallouts(DateTime selectedDate, bool withFinished);

        Task<OpenCalloutView> GetCallout(string calloutId);
        Task<List<CalloutEntity>> GetAllCallouts();
        Task<CalloutEntity> GetCalloutEntity(string id);
        Task<CalloutEntity> GetCalloutByOrderId(string orderId);
        Task<CalloutView> GetCalloutView(string calloutId);
    }
}
