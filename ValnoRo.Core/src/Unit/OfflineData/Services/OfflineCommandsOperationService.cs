/*
 * Stores server requests that could not be sent in the OfflineRequests table and reads them back
 * in send order. AddOfflineCommand first reports an error sync status on the internal notification
 * hub, then queues the converted request. UpdateOfflineCommand writes back an entity that was read
 * earlier, and RemoveCommand deletes rows by id. GetOfflineCommands sorts ascending by Priority
 * and then Timestamp. A replaying caller therefore gets lower priority values first, and within
 * one priority the older requests first.
 */
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.OfflineData.Abstractions;
using ValnoRo.Core.Unit.OfflineData.Entities;
using ValnoRo.Core.Unit.OfflineData.Mappers;

namespace ValnoRo.Core.Unit.OfflineData.Services
{
    internal class OfflineCommandsOperationService : IOfflineCommandsOperationService
    {
        private readonly IDataContextService _dataContextService;
        private readonly IInternalNotificationHubService _internalNotificationHubService;

        private string _getOfflineCommandsQuery = @"Select * From OfflineRequests
                                                ORDER BY OfflineRequests.Priority, OfflineRequests.Timestamp";

        public OfflineCommandsOperationService(IDataContextService dataContextService,
            IInternalNotificationHubService internalNotificationHubService)
        {
            _internalNotificationHubService = internalNotificationHubService;
            _dataContextService = dataContextService;
        }

        public Task AddOfflineCommand(ServerRequest request)
        {
            // The status is raised before the insert starts, so it is reported even if the insert
            // later fails.
            _internalNotificationHubService.SyncChanged(SyncStatus.Error);

            // InsertOrReplace replaces a stored row with the same primary key instead of adding a
            // second one.
            return _dataContextService.OfflineRequestsRepository.InsertOrReplaceAsync(request.ToEntity());
        }

        public Task UpdateOfflineCommand(OfflineRequestEntity offlineRequestEntity)
        {
            return _dataContextService.OfflineRequestsRepository.InsertOrReplaceAsync(offlineRequestEntity);
        }

        public Task<List<OfflineRequestEntity>> GetOfflineCommands()
        {
            return _dataContextService.QueryWrapper.QueryAsync<OfflineRequestEntity>(_getOfflineCommandsQuery);
        }

        public Task RemoveCommand(string commandId)
        {
            // Matches on Id, so every row whose Id equals commandId is removed.
            return _dataContextService.OfflineRequestsRepository.DeleteAsync(x => x.Id == commandId);
        }
    }
}
