/*
 * Reads material categories from the local repository, returning either all of them or the one
 * whose Id matches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Materials.Entities;
using System.Linq;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;

namespace ValnoRo.Core.Unit.Materials.Services.Implementation
{
    internal class MaterialCategoryCacheService : IMaterialCategoryCacheService
    {
        private readonly IDataContextService _dataContextService;

        public MaterialCategoryCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }

        public Task<List<MaterialCategoryEntity>> GetMaterialCategories() =>
            _dataContextService.MaterialCategoriesRepository.GetAll();

        /// <summary>
        /// Returns null when no stored category has the given id. If several rows matched, only the
        /// first one returned by GetAll would be used.
        /// </summary>
        public async Task<MaterialCategoryEntity> GetMaterialCategory(string materialCategoryId) => (await _dataContextService.MaterialCategoriesRepository.GetAll(x => x.Id == materialCategoryId)).FirstOrDefault();
    }
}
