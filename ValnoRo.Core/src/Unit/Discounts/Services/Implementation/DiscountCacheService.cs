/*
 * Reads discounts from the local database through the query wrapper as OrderDiscountView rows.
 * GetDiscountsForOrder takes the department from the current profile and the current time, and
 * returns the active discounts linked to that department whose date window covers now.
 * GetOrderDiscount looks up one discount by id. The SQL text is held in fields and bound with
 * positional "?" parameters, so argument order must match placeholder order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Discounts.DbViews;

namespace ValnoRo.Core.Unit.Discounts.Services.Implementation
{
    internal class DiscountCacheService : IDiscountCacheService
    {
        private readonly IDataContextService _dataContextService;
        private readonly IProfileService _profileService;

        /// <summary>
        /// Lookup by Id alone, with no date or IsActive filter, so expired or inactive discounts
        /// are still returned.
        /// </summary>
        private readonly string OrderDiscountQuery =
                @"SELECT
                discount.Id as Id,
                discount.Name as Name,
                discount.Type as Type,
                discount.DateStart as DateStart,
                discount.DateEnd as DateEnd,
                discount.Value as Value,
                discount.IsActive as IsActive
            FROM Discounts discount
            WHERE discount.Id = ?";

        /// <summary>
        /// GROUP BY discount.Id returns each discount once even if several DiscountDepartments rows
        /// match it.
        /// </summary>
        private readonly string DiscountsForOrderQuery =
            @"SELECT
                discount.Id as Id,
                discount.Name as Name,
                discount.Type as Type,
                discount.DateStart as DateStart,
                discount.DateEnd as DateEnd,
                discount.Value as Value,
                discount.IsActive as IsActive
            FROM Discounts discount
            LEFT JOIN DiscountDepartments discountdepartments ON (discountdepartments.DiscountId = discount.Id)
            WHERE discountdepartments.DepartmentId = ? 
                 AND (discount.DateStart < ? AND discount.DateEnd > ?
                 OR CASE WHEN discount.DateStart IS NULL THEN ? <= discount.DateEnd END
                 OR CASE WHEN discount.DateEnd IS NULL THEN ? >= discount.DateStart END 
                 OR CASE WHEN discount.DateEnd IS NULL AND discount.DateStart IS NULL THEN ? END)
                 AND discount.IsActive = 1 
            GROUP BY discount.Id ORDER BY Name  ";

        public DiscountCacheService(IDataContextService dataContextService,
            IProfileService profileService)
        {
            _dataContextService = dataContextService;
            _profileService = profileService;
        }
        
        public Task<List<OrderDiscountView>> GetDiscountsForOrder()
        {
            var dateNow = DateTime.Now.Ticks;
            // Arguments bind in order: DepartmentId for the first "?", then the same tick value
            // for each of the five date placeholders. The date columns are compared against local
            // DateTime ticks, so they must be stored in that unit.
            return _dataContextService.QueryWrapper.QueryAsync<OrderDiscountView>(DiscountsForOrderQuery, _profileService.Profile.DepartmentId, dateNow, dateNow, dateNow, dateNow, dateNow);
        }

        public async Task<OrderDiscountView> GetOrderDiscount(string discountId)
        {
            var task = _dataContextService
                .QueryWrapper.QueryAsync<OrderDiscountView>(OrderDiscountQuery, discountId);
            // Awaiting WhenAll means the task has completed before Result is read, so reading it
            // does not block.
            await Task.WhenAll(new Task[] { task });

            // Returns null when no row has that id.
            return task.Result.FirstOrDefault();
        }
    }
}
