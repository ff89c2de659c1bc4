namespace ValnoRo.Core.Unit.Network.Enums
{
    /// <summary>
    /// Status codes the server puts in a reply's status. A code not listed here still converts,
    /// and counts as a failure.
    /// </summary>
    public enum ResponseStatus
    {
        Success = 200,

        /// <summary>
        /// Also sent, by name, as the request type of the order commands.
        /// </summary>
        Authorized = 202,

        /// <summary>
        /// The token or the device activation is no longer valid; leads to an automatic logout.
        /// </summary>
        Unauthorized = 401
    }
}
