/*
 * Stores ServerRequests as offline command entities, lists and updates them, and removes one by
 * its command id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.OfflineData.Entities;

namespace ValnoRo.Core.Unit.OfflineData.Abstractions
{
    public interface IOfflineCommandsOperationService
    {
        Task AddOfflineCommand(ServerRequest request);

        Task UpdateOfflineCommand(OfflineRequestEntity offlineRequestEntity);

        Task<List<OfflineRequestEntity>> GetOfflineCommands();

        Task RemoveCommand(string commandId);
    }
}
