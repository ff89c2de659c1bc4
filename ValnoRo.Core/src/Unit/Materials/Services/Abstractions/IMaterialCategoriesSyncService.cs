using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Materials.Services.Abstractions
{
    /// <summary>
    /// Contract for syncing material categories.
    /// </summary>
    public interface IMaterialCategoriesSyncService
    {
        Task<bool> SyncMaterialCategories();
    }
}
