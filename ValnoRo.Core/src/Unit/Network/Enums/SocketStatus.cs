namespace ValnoRo.Core.Unit.Network.Enums
{
    /// <summary>
    /// State of the web socket connection; a new connection starts Disconnected.
    /// </summary>
    public enum SocketStatus
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        Error
    }
}
