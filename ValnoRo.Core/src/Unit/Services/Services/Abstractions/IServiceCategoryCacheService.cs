/*
 * Reads stored service categories, either one by id or as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServiceCategoryCacheService
    {
        Task<ServiceCategoryEntity> GetServiceCategory(string serviceCategoryId);
        Task<List<ServiceCategoryEntity>> GetServiceCategories();
    }
}
