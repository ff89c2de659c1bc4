/*
 * Downloads changed service categories from the API page by page and stores each page through the
 * category entity sync service. The starting point is the largest LastUpdated already stored, so
 * only newer changes are asked for. Each page is saved before the next is requested, so a failure
 * part way through keeps the pages already written.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.API.Abstractions;
using ValnoRo.Core.Unit.Services.Mappers;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using MvvmCross;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class ServiceCategoriesSyncService : IServiceCategoriesSyncService
    {
        readonly ISyncDataContextService _syncDataContextService;
        readonly IDataContextService _dataContextService;
        readonly IServiceCategoriesApiService _serviceCategoriesApiService;

        public ServiceCategoriesSyncService(ISyncDataContextService syncDataContextService,
            IDataContextService dataContextService,
            IServiceCategoriesApiService serviceCategoriesApiService)
        {
            _syncDataContextService = syncDataContextService;
            _dataContextService = dataContextService;
            _serviceCategoriesApiService = serviceCategoriesApiService;
        }
        public async Task<bool> SyncServiceCategories()
        {
            try
            {
                // IFNULL turns the NULL that MAX gives on an empty table into 0, so a first sync
                // asks for everything from 0.
                long from = await _dataContextService.ServiceCategoriesRepository.ExecuteScalarAsync<long>("SELECT IFNULL(MAX(LastUpdated), 0) FROM ServiceCategories");
                return await SyncRecursiveServiceCategories(from);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IExceptionHandlerService>().HandleException(ex);
                return false;
            }
        }

        async Task<bool> SyncRecursiveServiceCategories(long from)
        {
            var result = await _serviceCategoriesApiService
                .GetUpdatedServiceCategories(from).ConfigureAwait(false);
            // A failed API call stops the chain with false, but pages stored by earlier calls stay
            // in the table.
            if (!result.OperationSucceeded)
            {
                return false;
            }

            var serviceCategories = result.Result.ServiceCategories;

            await _syncDataContextService.ServiceCategoriesEntitySyncService.InsertOrUpdate(serviceCategories.ToEntities()).ConfigureAwait(false);

            // A page shorter than DefaultPageSize is taken as the last one. Example: with a page
            // size of 100 and 250 changed categories, pages of 100, 100 and 50 arrive, and the
            // third call returns true.
            if (serviceCategories.Count() < AppSettings.DefaultPageSize)
            {
                return true;
            }

            // An empty full page is impossible only if DefaultPageSize is positive.
            return await SyncRecursiveServiceCategories(serviceCategories.Select(x => x.LastUpdated).NextPageCursor());
        }
    }
}
