namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Lets the sign-in hand over the session token it received.
    /// </summary>
    public interface IInternalTokenService
    {
        /// <summary>
        /// A null or empty token keeps the current one.
        /// </summary>
        void SetToken(string token);
    }
}
