/*
 * Sends a ServerRequest and waits for its ServerResponseData.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    public interface IServerRequestQueueService
    {
        /// <summary>
        /// When no timeout is passed, timeOut is default(TimeSpan), which is TimeSpan.Zero.
        /// </summary>
        Task<ServerResponseData> GetResponseAsync(ServerRequest serverRequest, TimeSpan timeOut = default(TimeSpan));
    }
}
