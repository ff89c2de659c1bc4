/*
 * Sends login credentials to the server through the auth REST service and returns the typed token
 * response wrapped in a TryApiResult; storing anything from the result is left to the caller.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Authorization.API.Interfaces;
using ValnoRo.Core.Unit.Authorization.DTO;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

namespace ValnoRo.Core.Unit.Authorization.API.Implementation
{
    class AuthorizationApiService : IAuthorizationApiService
    {
        private readonly IAuthRestApiService _authRestApiService;

        public AuthorizationApiService(
            IAuthRestApiService authRestApiService)
        {
            _authRestApiService = authRestApiService;
        }
        
        /// <summary>
        /// Wraps login and password in an AuthorizationData body and posts it under the Login
        /// command's name; the REST service's task is returned without awaiting.
        /// </summary>
        public Task<TryApiResult<AuthorizationResponse>> Login(string login, string password)
        {
            return _authRestApiService.TryPostAsync<AuthorizationData, AuthorizationResponse>(
                new AuthorizationData(login, password),
                "200",
                AuthorizationApiCommand.Login.Name);
        }
    }
}
