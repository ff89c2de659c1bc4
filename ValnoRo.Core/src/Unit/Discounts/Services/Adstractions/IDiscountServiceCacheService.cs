using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Discounts.Services.Adstractions
{
    /// <summary>
    /// Contract for reading the services a discount covers.
    /// </summary>
    public interface IDiscountServiceCacheService
    {
        Task<List<ServiceView>> GetServicesForDiscount(string discountId);
    }
}
