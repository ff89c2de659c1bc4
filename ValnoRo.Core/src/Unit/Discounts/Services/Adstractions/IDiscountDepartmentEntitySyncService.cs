using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Discounts.Entities;

namespace ValnoRo.Core.Unit.Discounts.Services.Adstractions
{
    /// <summary>
    /// Contract for writing discount-to-department links to the local database.
    /// </summary>
    public interface IDiscountDepartmentEntitySyncService
    {
        /// <summary>
        /// Deletes every department link of the given discounts.
        /// </summary>
        Task Delete(List<string> discountIds);
        Task ReplaceDiscountDepartments(List<DiscountDepartmentEntity> discountDepartmentEntities);
    }
}
