using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Discounts.DbViews;

namespace ValnoRo.Core.Unit.Discounts.Services.Adstractions
{
    /// <summary>
    /// Contract for reading discounts from the local cache.
    /// </summary>
    public interface IDiscountCacheService
    {
        /// <summary>
        /// Active discounts of the profile's department that apply now, ordered by name.
        /// </summary>
        Task<List<OrderDiscountView>> GetDiscountsForOrder();
        /// <summary>
        /// Returns null when no discount has that id.
        /// </summary>
        Task<OrderDiscountView> GetOrderDiscount(string discountId);
    }
}
