using System.Threading.Tasks;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Handlers
{
    /// <summary>
    /// Handles one kind of message the server pushes over the socket; registered by command name.
    /// </summary>
    public abstract class BaseSocketHandler
    {
        public abstract Task HandleMessageAsync(ServerResponseData messageData);
    }
}
