namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Plain HTTP client for typed GET and POST requests.
    /// </summary>
    interface IRestClientService : IRestGetClientService, IRestPostClientService
    {
    }
}
