using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Materials.Entities;

namespace ValnoRo.Core.Unit.Materials.Services.Abstractions
{
    /// <summary>
    /// Contract for writing synced material categories to the local database.
    /// </summary>
    public interface IMaterialCategoriesEntitySyncService
    {
        Task<List<MaterialCategoryEntity>> InsertOrUpdate(List<MaterialCategoryEntity> materialCategoryEntities);
    }
}
