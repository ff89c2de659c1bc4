namespace ValnoRo.Core.Unit.Network.Enums
{
    /// <summary>
    /// Sign-in state of the app as seen by the live connection.
    /// </summary>
    public enum AuthStatus
    {
        Unauthorized,
        Authorized,

        /// <summary>
        /// Signed in, but the socket could not be opened.
        /// </summary>
        Disconnected,

        /// <summary>
        /// The activation of this device has ended.
        /// </summary>
        DeviceExpired
    }
}
