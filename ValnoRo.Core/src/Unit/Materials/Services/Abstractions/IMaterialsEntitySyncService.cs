using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Materials.Entities;

namespace ValnoRo.Core.Unit.Materials.Services.Abstractions
{
    /// <summary>
    /// Contract for writing synced materials to the local database.
    /// </summary>
    public interface IMaterialsEntitySyncService
    {
        Task<List<MaterialEntity>> InsertOrUpdate(List<MaterialEntity> materialEntities);
    }
}
