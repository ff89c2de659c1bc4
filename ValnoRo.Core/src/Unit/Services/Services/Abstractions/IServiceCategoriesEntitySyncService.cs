/*
 * Deletes service category entities by id, and inserts or updates a list of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServiceCategoriesEntitySyncService
    {
        Task Delete(List<string> serviceCategoriesIds);

        Task<List<ServiceCategoryEntity>> InsertOrUpdate(List<ServiceCategoryEntity> serviceCategoriesEntities);
        /// <summary>
        /// A variant named WithoutTime that takes and returns the same types.
        /// </summary>
        Task<List<ServiceCategoryEntity>> InsertOrUpdateWithoutTime(List<ServiceCategoryEntity> serviceCategoriesEntities);
    }
}
