using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Discounts.Entities;

namespace ValnoRo.Core.Unit.Discounts.Services.Adstractions
{
    /// <summary>
    /// Contract for writing synced discounts to the local database.
    /// </summary>
    public interface IDiscountsEntitySyncService
    {
        Task<List<DiscountEntity>> InsertOrUpdate(List<DiscountEntity> discountEntities);
    }
}
