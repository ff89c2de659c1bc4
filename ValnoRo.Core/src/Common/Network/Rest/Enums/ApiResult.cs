namespace ValnoRo.Core.Common.Network.Rest.Enums
{
    /// <summary>
    /// How a REST call ended: Success, Exception when no reply arrived (the request may have been
    /// queued offline), ServerError when the server rejected it.
    /// </summary>
    public enum ApiResult
    {
        Success,
        Exception,
        ServerError
    }
}
