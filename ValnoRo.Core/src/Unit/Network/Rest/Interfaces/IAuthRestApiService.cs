using ValnoRo.Core.Unit.Network.Interfaces;

namespace ValnoRo.Core.Unit.Network.Rest.Interfaces
{
    /// <summary>
    /// REST API service for the sign-in, sent with the stored long-lived token.
    /// </summary>
    public interface IAuthRestApiService : IRestApiService
    {
    }
}
