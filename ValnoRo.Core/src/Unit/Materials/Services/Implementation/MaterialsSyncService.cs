/*
 * Pulls changed material records from the API one page at a time and upserts them into the local
 * database. SyncMaterials takes the highest stored LastUpdated as the first cursor.
 * SyncRecursiveMaterials then requests changes after that cursor, writes the page, and calls
 * itself with a cursor taken from the page's LastUpdated values until a short page arrives. The
 * plain data context only reads the starting point, while the sync data context does all the
 * writing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Materials.API.Abstractions;
using ValnoRo.Core.Unit.Materials.DTO;
using ValnoRo.Core.Unit.Materials.Mappers;
using ValnoRo.Core.Unit.Materials.Repositories;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;

using MvvmCross;

namespace ValnoRo.Core.Unit.Materials.Services.Implementation
{
    internal class MaterialsSyncService : IMaterialsSyncService
    {
        /// <summary>
        /// Write side of the sync, used only for upserting each received page.
        /// </summary>
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IMaterialsApiService _materialsApiService;
        /// <summary>
        /// Read side of the sync, queried once for the starting timestamp.
        /// </summary>
        private readonly IDataContextService _dataContextService;

        public MaterialsSyncService(
            ISyncDataContextService syncDataContextService,
            IMaterialsApiService materialsApiService, 
            IDataContextService dataContextService)
        {
            _syncDataContextService = syncDataContextService;
            _materialsApiService = materialsApiService;
            _dataContextService = dataContextService;
        }

        /// <summary>
        /// Returns false on any exception or a failed API call. Rows saved from earlier pages stay
        /// stored.
        /// </summary>
        public async Task<bool> SyncMaterials()
        {
            try
            {
                // Resumes from the newest stored timestamp, or from 0 when the table is empty.
                var lastUpdatedAfter = await _dataContextService
                    .MaterialsRepository
                    .ExecuteScalarAsync("SELECT IFNULL(MAX(LastUpdated), 0) FROM Materials");

                // The scalar from the query is passed on directly as the first cursor.
                return await SyncRecursiveMaterials(lastUpdatedAfter);
            }
            catch (Exception e)
            {
                // The handler is looked up in the Mvx container only when a failure happens, and
                // the exception is not rethrown.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return false;
            }
        }

        private async Task<bool> SyncRecursiveMaterials(long from)
        {
            var response = await _materialsApiService.GetUpdatedMaterials(from).ConfigureAwait(false);
            if (!response.OperationSucceeded)
            {
                // An API failure makes every pending level of the recursion return false, and this
                // page is not written.
                return false;
            }

            var materials = response.Result.Materials;
            // Upserting before the size check means the final short page is also stored.
            await _syncDataContextService.MaterialsEntitySyncService.InsertOrUpdate(materials.ToEntities()).ConfigureAwait(false);
            // A page shorter than DefaultPageSize is the last one. Each full page adds one level of
            // recursion.
            return materials.Count() < AppSettings.DefaultPageSize
                ? true
                : await SyncRecursiveMaterials(materials.Select(x => x.LastUpdated).NextPageCursor());
        }
    }
}
