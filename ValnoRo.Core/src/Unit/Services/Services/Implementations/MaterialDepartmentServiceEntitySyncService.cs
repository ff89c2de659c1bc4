/*
 * Writes and removes the material links of department service info records in the local
 * repository, with one per-instance semaphore serializing the insert and delete calls. This lock
 * is separate from the one in DepartmentServiceInfoEntitySyncService, so the two services do not
 * block each other.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class MaterialDepartmentServiceEntitySyncService : IMaterialDepartmentServiceEntitySyncService
    {
        private readonly IDataContextService _context;
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public MaterialDepartmentServiceEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task InsertMaterialDepartmentService(List<MaterialDepartmentServiceEntity> materialDepartmentServiceEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                // The list goes straight to the repository with no null or empty check, unlike the
                // delete.
                await _context.MaterialDepartmentServiceRepository.InsertAllAsync(materialDepartmentServiceEntities);
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task DeleteMaterialDepartmentServices(List<string> departmentServiceInfoIds)
        {
            await _blocker.WaitAsync();
            try
            {
                if (departmentServiceInfoIds == null || !departmentServiceInfoIds.Any())
                {
                    return;
                }
                // Removes links by the DepartmentServiceInfoId they belong to, so every material
                // link of each listed record goes at once.
                await _context.MaterialDepartmentServiceRepository.DeleteAsync(x => (departmentServiceInfoIds.Contains(x.DepartmentServiceInfoId)));
            }
            finally
            {
                _blocker.Release();
            }
        }
    }
}
