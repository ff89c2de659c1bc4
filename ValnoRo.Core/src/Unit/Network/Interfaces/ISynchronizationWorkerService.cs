/*
 * Gets ServerResponseData for a ServerRequest, and here the caller must always give the timeout.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    interface ISynchronizationWorkerService
    {
        Task<ServerResponseData> GetResponseAsync(ServerRequest request, TimeSpan requestTimeout);
    }
}
