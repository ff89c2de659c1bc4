using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Materials.Entities;

namespace ValnoRo.Core.Unit.Materials.Services.Abstractions
{
    /// <summary>
    /// Contract for reading material categories from the local cache.
    /// </summary>
    public interface IMaterialCategoryCacheService
    {
        Task<List<MaterialCategoryEntity>> GetMaterialCategories();
        /// <summary>
        /// Returns null when no category has that Id.
        /// </summary>
        Task<MaterialCategoryEntity> GetMaterialCategory(string materialCategoryId);
    }
}
