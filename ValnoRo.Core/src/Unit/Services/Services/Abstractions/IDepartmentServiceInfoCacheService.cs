/*
 * Paged reads of the services available for a department order, with an optional text search, plus
 * a per-service check on whether a discount is allowed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IDepartmentServiceInfoCacheService
    {
        /// <summary>
        /// limit sets the page size and offset sets the start of the page.
        /// </summary>
        Task<List<DepartmentOrderServiceMaterialView>> GetAvailableServicesForDepartmentOrder(int limit, int offset);
        Task<List<DepartmentOrderServiceMaterialView>> SearchAvailableServicesForDepartmentOrder(string query, int limit, int offset);
        Task<bool> IsDiscountAllowedForDepartmentService(string serviceId);
    }
}
