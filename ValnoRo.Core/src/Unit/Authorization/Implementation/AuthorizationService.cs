/*
 * Performs a login: it calls the authorization API and, only on success, stores the returned
 * token, persists the credentials and synchronizes the user profile. A failed call leaves token,
 * credentials and profile untouched and reports the API's error key back to the caller.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Authorization.API.Interfaces;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.User.Interfaces;

namespace ValnoRo.Core.Unit.Authorization.Implementation
{
    public class AuthorizationService : IAuthorizationService
    {
        private readonly IAuthorizationApiService _authorizationApiService;
        private readonly ICredentialsStorageService _credentialsStorageService;
        private readonly IInternalTokenService _internalTokenService;
        private readonly IProfileService _profileService;

        public AuthorizationService(
            IAuthorizationApiService authorizationApiService,
            ICredentialsStorageService credentialsStorageService,
            IInternalTokenService internalTokenService,
            IProfileService profileService)
        {
            _authorizationApiService = authorizationApiService;
            _credentialsStorageService = credentialsStorageService;
            _internalTokenService = internalTokenService;
            _profileService = profileService;
        }

        /// <summary>
        /// The token and credentials are stored before SyncProfile is awaited, so they stay stored
        /// even if the sync throws; in that case the exception propagates and no result is
        /// returned. The same ErrorKey from the API result is passed on in both the failure and the
        /// success result.
        /// </summary>
        public async Task<TryResult<string>> Login(string login, string password)
        {
            var apiResult = await _authorizationApiService.Login(login, password);

            if (!apiResult.OperationSucceeded)
                return TryResult.Create<string>(false, apiResult.ErrorKey);
            
            _internalTokenService.SetToken(apiResult.Result.Token);
            _credentialsStorageService.SetCredentials(login, password);
            await _profileService.SyncProfile();
          
            return TryResult.Create<string>(true, apiResult.ErrorKey);
        }
    }
}
