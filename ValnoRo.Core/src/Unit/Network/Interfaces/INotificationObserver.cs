using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Receives every message the server pushes over the socket.
    /// </summary>
    public interface INotificationObserver
    {
        void MessageReceived(ServerResponseData message);
    }
}
