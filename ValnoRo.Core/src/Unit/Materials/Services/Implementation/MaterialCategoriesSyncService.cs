/*
 * Pulls material categories changed since the newest locally stored LastUpdated from the API and
 * stores them page by page through the entity sync service's InsertOrUpdate. It keeps requesting
 * pages while each one comes back full. Any exception in the chain goes to the resolved
 * IExceptionHandlerService, and the call then reports false.
 */
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Materials.API.Abstractions;
using ValnoRo.Core.Unit.Materials.Mappers;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;
using MvvmCross;

namespace ValnoRo.Core.Unit.Materials.Services.Implementation
{
    internal class MaterialCategoriesSyncService : IMaterialCategoriesSyncService
    {
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IMaterialCategoriesApiService _materialCategoriesApiService;
        private readonly IDataContextService _dataContextService;

        public MaterialCategoriesSyncService(ISyncDataContextService syncDataContextService,
            IDataContextService dataContextService, IMaterialCategoriesApiService materialCategoriesApiService)
        {
            _syncDataContextService = syncDataContextService;
            _dataContextService = dataContextService;
            _materialCategoriesApiService = materialCategoriesApiService;
        }

        public async Task<bool> SyncMaterialCategories()
        {
            try
            {
                // IFNULL turns the MAX of an empty table into 0, so a first sync requests
                // everything from 0.
                var lastUpdated = await _dataContextService.MaterialCategoriesRepository
                    .ExecuteScalarAsync<long>("SELECT IFNULL(MAX(LastUpdated), 0) FROM MaterialCategories");

                return await SyncRecursiveMaterialCategories(lastUpdated);
            }
            catch (System.Exception e)
            {
                // This catch also covers exceptions from every recursive page fetch, because the
                // whole chain is awaited inside the try.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// Returns false as soon as the API reports failure, and pages already written stay stored.
        /// Example: with a page size of 100, a page of 100 items requests the next page, while a
        /// page of 40 ends the sync with true.
        /// </summary>
        private async Task<bool> SyncRecursiveMaterialCategories(long from)
        {
            var result = await _materialCategoriesApiService.GetUpdatedMaterialCategories(from)
                .ConfigureAwait(false);

            if (!result.OperationSucceeded)
                return false;

            var materialCategories = result.Result.MaterialCategories;
            await _syncDataContextService.MaterialCategoriesEntitySyncService
                .InsertOrUpdate(
                    materialCategories.ToEntities()).ConfigureAwait(false);

            if (materialCategories.Count() < AppSettings.DefaultPageSize)
                return true;

            // Max throws on an empty sequence, which is unreachable here unless the page size is
            // zero or less.
            return await SyncRecursiveMaterialCategories(materialCategories.Select(x => x.LastUpdated).NextPageCursor());
        }
    }
}
