using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Discounts.Entities;

namespace ValnoRo.Core.Unit.Discounts.Services.Adstractions
{
    /// <summary>
    /// Contract for writing discount-to-service links to the local database.
    /// </summary>
    public interface IDiscountServiceEntitySyncService
    {
        /// <summary>
        /// Deletes every service link of the given discounts.
        /// </summary>
        Task Delete(List<string> discountIds);
        Task ReplaceDiscountServices(List<DiscountServiceEntity> discountServiceEntities);
    }
}
