namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// HTTP client that answers without a network call while the device is offline.
    /// </summary>
    interface IHttpClientConnectivityService : IRestGetClientService, IRestPostClientService
    {
    }
}
