/*
 * Pulls changed callouts from the API page by page, starting after the newest Updated value stored
 * locally, and mirrors each page into local tables. Callouts whose responsible user is the current
 * profile are kept, and the rest are removed. For each page it rewrites callouts first, then order
 * links, service links and addresses, each through its own sync writer. It stops at a short page,
 * and a successful run raises a callouts-synced notification.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Addresses.Mappers;
using ValnoRo.Core.Unit.Addresses.Repository;
using ValnoRo.Core.Unit.Callouts.API;
using ValnoRo.Core.Unit.Callouts.API.Abstractions;
using ValnoRo.Core.Unit.Callouts.DTO;
using ValnoRo.Core.Unit.Callouts.Mappers;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Repositories;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Repositories;
using ValnoRo.Core.Unit.User.Interfaces;
using MvvmCross;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    internal class CalloutSyncService : ICalloutSyncService
    {
        private readonly IDataContextService _dataContextService;

        private readonly ISyncDataContextService _syncDataContextService;
        
        private readonly ICalloutsApiService _calloutsApiService;
        
        private readonly IProfileService _profileService;
        
        private readonly IInternalNotificationHubService _internalNotificationHubService;
        
        /// <summary>
        /// IFNULL turns an empty table into 0, so a first sync asks for all changes since 0.
        /// </summary>
        private const string GetCalloutsMaxUpdatedString = "SELECT IFNULL(MAX(Updated), 0) FROM Callouts";

        public CalloutSyncService(
            IDataContextService dataContextService,
            ISyncDataContextService syncDataContextService,
            ICalloutsApiService calloutsApiService,
            IProfileService profileService, 
            IInternalNotificationHubService internalNotificationHubService)
        {
            _dataContextService = dataContextService;
            _syncDataContextService = syncDataContextService;
            _calloutsApiService = calloutsApiService;
            _profileService = profileService;
            _internalNotificationHubService = internalNotificationHubService;
        }

        /// <summary>
        /// Returns false when the API reports failure or when anything throws; exceptions go to the
        /// resolved handler instead of propagating. The notification fires only on success.
        /// </summary>
        public async Task<bool> SyncCallouts()
        {
            try
            {
                var lastUpdated = await _dataContextService.CalloutsRepository
                    .ExecuteScalarAsync(GetCalloutsMaxUpdatedString);

                var result = await SyncRecursiveCallouts(lastUpdated);

                if (result)
                {
                    _internalNotificationHubService.CalloutSynced();
                }
                
                return result;
            }
            catch (Exception e)
            {
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return false;
            }
        }
        
        /// <summary>
        /// Handles one page and recurses for the next; a failure on any page makes the whole run
        /// return false, but pages already written stay written.
        /// </summary>
        private async Task<bool> SyncRecursiveCallouts(long from)
        {
            var calloutsResult = await _calloutsApiService.GetUpdatedCallouts(from).ConfigureAwait(false);
                
            if (!calloutsResult.OperationSucceeded)
            {
                return false;
            }

            var callouts = calloutsResult.Result.Callouts.ToList();
            
            // The profile id is read for every item, so both lists reflect the same profile only
            // if it does not change during the filter.
            var myCallouts = callouts.Where(x => x.ResponsibleUserId == _profileService.Profile.Id).ToList();
            var notMyCallouts = callouts.Where(x => x.ResponsibleUserId != _profileService.Profile.Id).ToList();
            // Deleted callouts may belong to anyone, so they are removed whether or not they are
            // the user's.
            var deletedCallouts = calloutsResult.Result.Callouts.Where(x => x.Deleted).ToList();

            await _syncDataContextService.CalloutEntitySyncService.Delete(notMyCallouts.Select(x => x.Id).ToList());
            await _syncDataContextService.CalloutEntitySyncService.Delete(deletedCallouts.Select(x => x.Id).ToList());
            
            await _syncDataContextService.CalloutEntitySyncService.InsertOrUpdate(CalloutMapper.ToEntities(myCallouts.Where(x => !x.Deleted)));
            
            // All links for every callout in the page are cleared first, then only the user's
            // non-deleted callouts get theirs back; a link dropped on the server is therefore
            // dropped locally.
            await _syncDataContextService.CalloutOrderEntitySyncService.Delete(callouts.Select(x => x.Id).ToList());
            await _syncDataContextService.CalloutOrderEntitySyncService.InsertOrUpdate(myCallouts.Where(x => !x.Deleted).SelectMany(x => CalloutOrderMapper.ToEntities(x.OrderIds, x.Id)).ToList());
            
            await _syncDataContextService.CalloutServiceEntitySyncService.Delete(callouts.Select(x => x.Id).ToList());
            await _syncDataContextService.CalloutServiceEntitySyncService.InsertOrUpdate(myCallouts.Where(x => !x.Deleted).SelectMany(x => CalloutServiceMapper.ToEntities(x.ServiceIds, x.Id)).ToList());

            // Addresses are removed only for other users' callouts; the next line writes addresses
            // from every callout in the page that has one.
            await _syncDataContextService.AddressEntitySyncService.Delete(notMyCallouts.Where(x => x.Address != null).Select(x => x.Address.Id).ToList());
            await _syncDataContextService.AddressEntitySyncService.InsertOrUpdate(AddressMapper.ToEntities(callouts.Where(x => x.Address != null).Select(x => x.Address)));
            
            // A page smaller than the page size is taken as the last one; with a size of 100, a
            // page of 40 ends the run.
            if (callouts.Count < AppSettings.DefaultPageSize)
            {
                return true;
            }
            
            // With 1400 before a last Updated of 1500, the next request asks for changes after 1400.
            return await SyncRecursiveCallouts(callouts.Select(x => x.Updated).NextPageCursor());
        }
    }
}
