/*
 * Inserts material links for department services and deletes them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IMaterialDepartmentServiceEntitySyncService
    {
        Task InsertMaterialDepartmentService(List<MaterialDepartmentServiceEntity> materialDepartmentServiceEntities);

        /// <summary>
        /// Deletion uses department service info ids, not the ids of the material entities.
        /// </summary>
        Task DeleteMaterialDepartmentServices(List<string> departmentServiceInfoIds);
    }
}
