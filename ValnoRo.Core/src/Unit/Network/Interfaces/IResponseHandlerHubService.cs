namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Hub that passes server-initiated socket messages to the handler registered for their
    /// command.
    /// </summary>
    public interface IResponseHandlerHubService
    {
    }
}
