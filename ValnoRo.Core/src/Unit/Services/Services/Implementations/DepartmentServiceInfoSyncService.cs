/*
 * Pulls department service info changes from the services API page by page and applies each page
 * to the local database. The starting point is the highest stored Updated stamp. Each page deletes
 * removed records and their material links, upserts the rest, and rebuilds their material links,
 * then asks for the next page while pages come back full.
 */
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.API.Abstractions;
using ValnoRo.Core.Unit.Services.Mappers;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using MvvmCross;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class DepartmentServiceInfoSyncService : IDepartmentServiceInfoSyncService
    {
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IDataContextService _dataContextService;
        private readonly IServicesApiService _servicesApiService;

        public DepartmentServiceInfoSyncService(ISyncDataContextService syncDataContextService,
            IDataContextService dataContextService,
            IServicesApiService servicesApiService)
        {
            _syncDataContextService = syncDataContextService;
            _dataContextService = dataContextService;
            _servicesApiService = servicesApiService;
        }

        public async Task<bool> SyncDepartmentServiceInfo()
        {
            // Any exception from any page, including later recursive ones, is caught here and
            // yields false; pages already written stay written.
            try
            {
                // IFNULL turns an empty table into 0, so a first sync asks for everything from 0.
                var updated = await this._dataContextService.DepartmentServiceInfoRepository.ExecuteScalarAsync("SELECT IFNULL(MAX(Updated), 0) FROM DepartmentServiceInfo");
                return await SyncRecursiveDepartmentServiceInfo(updated);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IExceptionHandlerService>().HandleException(ex);
                return false;
            }
        }

        private async Task<bool> SyncRecursiveDepartmentServiceInfo(long from)
        {
            var operationResult = await _servicesApiService.GetUpdatedDepartmentServiceInfo(from).ConfigureAwait(false);
            if (!operationResult.OperationSucceeded)
            {
                // An API failure on a later page also returns false, with earlier pages already
                // saved.
                return false;
            }
            //Update or Delete ordinary department service info
            var deletedDepartmentServiceInfoIds = operationResult.Result.DepartmentServiceInfos.Where(x => x.IsDeleted).Select(x => x.Id).ToList();
            await _syncDataContextService.DepartmentServiceInfoEntitySyncService.Delete(deletedDepartmentServiceInfoIds).ConfigureAwait(false);
            await _syncDataContextService.MaterialDepartmentServiceEntitySyncService.DeleteMaterialDepartmentServices(deletedDepartmentServiceInfoIds).ConfigureAwait(false);
            var departmentServiceInfos = operationResult.Result.DepartmentServiceInfos.Where(x => !x.IsDeleted).ToList();
            // This is the upsert that copies Updated from the server rows, which is what lets the
            // next SyncDepartmentServiceInfo start past them.
            await _syncDataContextService.DepartmentServiceInfoEntitySyncService.InsertOrUpdate(DepartmentServiceInfoMapper.ToEntities(departmentServiceInfos)).ConfigureAwait(false);

            // Material links of every surviving record are deleted and then rebuilt from its
            // MaterialIds, so stored links end up matching the server list exactly: a record whose
            // links were a and c and now arrive as a and b keeps a and b only.
            await _syncDataContextService.MaterialDepartmentServiceEntitySyncService.DeleteMaterialDepartmentServices(departmentServiceInfos.Select(x => x.Id).ToList()).ConfigureAwait(false);
            var materialDepartmentServiceEntities = departmentServiceInfos.SelectMany(y => MaterialDepartmentServiceMapper.ToEntities(y.MaterialIds, y.DepartmentId, y.ServiceId, y.Id)).ToList();
            await _syncDataContextService.MaterialDepartmentServiceEntitySyncService.InsertMaterialDepartmentService(materialDepartmentServiceEntities).ConfigureAwait(false);

            // A page shorter than AppSettings.DefaultPageSize is taken as the last one. A full
            // page recurses once more, so an exactly full final page costs one extra request.
            if (operationResult.Result.DepartmentServiceInfos.Count() < AppSettings.DefaultPageSize)
            {
                return true;
            }
            // The next page's cursor counts deleted records too, so it still advances on a page of
            // deletions.
            return await SyncRecursiveDepartmentServiceInfo(operationResult.Result.DepartmentServiceInfos.Select(x => x.Updated).NextPageCursor());
        }
    }
}
