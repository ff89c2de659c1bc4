using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Materials.Services.Abstractions
{
    /// <summary>
    /// Contract for syncing materials.
    /// </summary>
    public interface IMaterialsSyncService
    {
        Task<bool> SyncMaterials();
    }
}
