/*
 * Replays stored offline commands to the server in the order the operations service returns them,
 * removing each one only after its post succeeds. The first failed post stops the sync and returns
 * false, leaving that command and all later ones stored. An empty store returns true at once. Any
 * exception is passed to the exception handler resolved from MvvmCross and reported as false.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Network.Extensions;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.OfflineData.Abstractions;
using ValnoRo.Core.Unit.OfflineData.Mappers;
using MvvmCross;

namespace ValnoRo.Core.Unit.OfflineData.Services
{
    internal class OfflineSyncService : IOfflineSyncService
    {
        readonly IOfflineCommandsOperationService _offlineCommandsOperationService;
        readonly IPrivateRestApiService _privateRestApiService;

        public OfflineSyncService(
            IOfflineCommandsOperationService offlineCommandsOperationService,
            IPrivateRestApiService privateRestApiService)
        {
            _offlineCommandsOperationService = offlineCommandsOperationService;
            _privateRestApiService = privateRestApiService;
        }

        public async Task<bool> SyncOfflineData()
        {
            try
            {
                var commands = await _offlineCommandsOperationService.GetOfflineCommands();

                if (commands.Count == 0)
                {
                    return true;
                }

                foreach (var offlineCommand in commands)
                {
                    var response = await _privateRestApiService.TryPostAsyncOfflineCommand(offlineCommand.ToRequest());

                    if (!response.OperationSucceeded)
                    {
                        return false;
                    }

                    // Removal comes after the success check, so a command is deleted only once the
                    // server has accepted it. If removal throws after a successful post, the
                    // command stays stored and can be sent again on the next sync.
                    await _offlineCommandsOperationService.RemoveCommand(offlineCommand.Id);
                }

                return true;
            }
            catch (Exception exception)
            {
                Mvx.Resolve<IExceptionHandlerService>().HandleException(exception);
                return false;
            }
        }
    }
}
