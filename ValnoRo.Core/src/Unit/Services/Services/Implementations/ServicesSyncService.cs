/*
 * Pulls changed services from the API page by page and stores them locally. The starting point is
 * the highest LastUpdated in the Services table, or 0 when the table is empty. For each page, the
 * services are upserted, their component links are deleted, and the links are rebuilt from each
 * service's ComponentIds. A page shorter than AppSettings.DefaultPageSize ends the run. Otherwise
 * a cursor built from the page's LastUpdated values requests the next page.
 */
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.API.Abstractions;
using ValnoRo.Core.Unit.Services.Mappers;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using MvvmCross;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    internal class ServicesSyncService : IServicesSyncService
    {
        private readonly ISyncDataContextService _syncDataContextService;

        private readonly IDataContextService _dataContextService;

        private readonly IServicesApiService _servicesApiService;

        public ServicesSyncService(ISyncDataContextService syncDataContextService, IDataContextService dataContextService, IServicesApiService servicesApiService)
        {
            _syncDataContextService = syncDataContextService;
            _dataContextService = dataContextService;
            _servicesApiService = servicesApiService;
        }

        public async Task<bool> SyncServices()
        {
            try
            {
                // IFNULL turns an empty table, where MAX yields NULL, into 0, so the first run
                // asks for everything updated since 0.
                var lastUpdated = await _dataContextService.ServicesRepository.ExecuteScalarAsync("SELECT IFNULL(MAX(LastUpdated), 0) FROM Services");

                return await SyncRecursiveServices(lastUpdated);
            }
            catch (System.Exception ex)
            {
                // Any exception from any page is handed to the resolved handler and reported as
                // false. Pages already written stay in the database.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(ex);

                return false;
            }
        }

        private async Task<bool> SyncRecursiveServices(long from)
        {
            var result = await _servicesApiService.GetUpdatedServices(from).ConfigureAwait(false);

            // A failed request stops the run with false. Earlier pages are kept, and the next run
            // restarts from the stored maximum.
            if (!result.OperationSucceeded)
            {
                return false;
            }

            var shortServices = result.Result.Services.ToList();

            await _syncDataContextService.ServicesEntitySyncService.InsertOrUpdate(shortServices.ToEntities()).ConfigureAwait(false);
            // Existing component links for these services are removed first, so the links inserted
            // next replace them rather than adding to them.
            await _syncDataContextService.ServiceComponentEntitySyncService.Delete(shortServices.Select(x => x.Id).ToList()).ConfigureAwait(false);
            var serviceComponentEntities = shortServices.Select(x => new KeyValuePair<string, IEnumerable<string>>(x.Id, x.ComponentIds)).ToList().SelectMany(x => x.Value.ToServiceComponentEntities(x.Key)).ToList();
            await _syncDataContextService.ServiceComponentEntitySyncService.InsertOrUpdate(serviceComponentEntities).ConfigureAwait(false);

            // If DefaultPageSize were 100, a page of 100 services would trigger another request,
            // while a page of 37 would end the sync with true.
            if (shortServices.Count < AppSettings.DefaultPageSize)
            {
                return true;
            }

            return await SyncRecursiveServices(shortServices.Select(x => x.LastUpdated).NextPageCursor());
        }
    }
}
