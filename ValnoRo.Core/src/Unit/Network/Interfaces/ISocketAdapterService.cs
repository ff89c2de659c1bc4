/*
 * A socket connection that opens, closes, sends string messages and reports a version.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    public interface ISocketAdapterService
    {
        string SocketVersion { get; }


        /// <summary>
        /// The bool reports the outcome of the send.
        /// </summary>
        Task<bool> SendMessageAsync(string message);

        Task<bool> OpenAsync();
        Task CloseAsync();
    }
}
