/*
 * Reads service categories from the local table: one by Id, or all of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class ServiceCategoryCacheService : IServiceCategoryCacheService
    {
        readonly IDataContextService _dataContextService;

        const string GetServiceCategoryString = "SELECT * FROM ServiceCategories WHERE Id = ?";

        public ServiceCategoryCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }

        /// <summary>
        /// The lookup matches on Id only; what comes back when no row matches is left to the
        /// repository's Get.
        /// </summary>
        public Task<ServiceCategoryEntity> GetServiceCategory(string serviceCategoryId)
        {
            return _dataContextService.ServiceCategoriesRepository.Get(x => x.Id == serviceCategoryId);
        }

        public Task<List<ServiceCategoryEntity>> GetServiceCategories()
        {
            return _dataContextService.ServiceCategoriesRepository.GetAll();
        }
    }
}
