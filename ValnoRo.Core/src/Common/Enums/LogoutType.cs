namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// Why the server refused the session: the device activation or the user's credentials.
    /// </summary>
    public enum LogoutType
    {
        InvalidActivation,
        InvalidCredentials
    }
}
