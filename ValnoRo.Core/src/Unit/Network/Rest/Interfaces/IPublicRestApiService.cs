using ValnoRo.Core.Unit.Network.Interfaces;

namespace ValnoRo.Core.Unit.Network.Rest.Interfaces
{
    /// <summary>
    /// REST API service for the commands that need no token.
    /// </summary>
    public interface IPublicRestApiService : IRestApiService
    {
    }
}
