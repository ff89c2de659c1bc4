/*
 * Deletes department service info entities by id, and inserts or updates a list of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IDepartmentServiceInfoEntitySyncService
    {
        Task Delete(List<string> departmentServiceInfoIds);

        Task<List<DepartmentServiceInfoEntity>> InsertOrUpdate(List<DepartmentServiceInfoEntity> departmentServiceInfoEntities);
        /// <summary>
        /// A second insert-or-update variant named WithoutTime; it takes and returns the same
        /// types.
        /// </summary>
        Task<List<DepartmentServiceInfoEntity>> InsertOrUpdateWithoutTime(List<DepartmentServiceInfoEntity> departmentServiceInfoEntities);
    }
}
