/*
 * Holds the current session JWT and obtains a new one by logging in with stored credentials when
 * none is valid. RefreshToken returns the cached token while it is valid. Otherwise it shares one
 * in-flight login task among callers, and starts a new login only once the previous task has
 * completed. A failed login with one of two known error keys raises an automatic logout through
 * the notification hub. SetToken and ResetSessionToken replace or clear the session token
 * directly. Clean clears only the timeless token held by another service and leaves the session
 * token in place.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Authorization.API.Interfaces;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    internal class InternalTokenService : ITokenService, IInternalTokenService
    {
        readonly ICredentialsAccessService _credentialsAccessService;
        readonly IAuthorizationApiService _authorizationApiService;
        readonly ITimelessTokenService _timelessTokenService;
        readonly IInternalNotificationHubService _notificationHubService;

        public JWToken JWToken { get; private set; }

        public InternalTokenService(ICredentialsAccessService credentialsAccessService, IAuthorizationApiService authorizationApiService,
            ITimelessTokenService timelessTokenService, IInternalNotificationHubService notificationHubService)
        {
            _credentialsAccessService = credentialsAccessService;
            _authorizationApiService = authorizationApiService;
            _timelessTokenService = timelessTokenService;
            _notificationHubService = notificationHubService;
        }

        /// <summary>
        /// The shared login task, null until the first refresh. It is kept after it completes, so a
        /// failed result stays here, but it is replaced on the next call because a completed task
        /// no longer blocks a new login.
        /// </summary>
        Task<TryResult<JWToken>> _tokenRefreshTask;

        public Task<TryResult<JWToken>> RefreshToken()
        {
            // While a valid token exists it is returned as a success, whatever the last refresh
            // task gave.
            if (JWToken != null && JWToken.IsValid)
            {
                return Task.FromResult(TryResult.Create(true, JWToken));
            }

            // A null or completed task starts a new login, while a running one is handed to this
            // caller as well. For example, two callers that arrive while the token is expired and
            // a login is in flight both await the same task and get the same result.
            if (_tokenRefreshTask?.IsCompleted ?? true)
            {

                _tokenRefreshTask = RefreshTokenInternal();
            }
            return _tokenRefreshTask;
        }

        private async Task<TryResult<JWToken>> RefreshTokenInternal()
        {
            // Without stored credentials no login is tried, and the result is a failure with no
            // logout notification.
            var credentials = _credentialsAccessService.Credentials;

            if (credentials == null)
            {
                return TryResult.Unsucceed<JWToken>();
            }

            var loginResult = await _authorizationApiService.Login(credentials.Login, credentials.Password).ConfigureAwait(false);

            if (!loginResult.OperationSucceeded)
            {
                // Only these two error keys trigger a logout. Any other failed login just returns
                // unsucceeded, and the next RefreshToken call tries to log in again.
                if (loginResult.ErrorKey == "invalid_activation")
                {
                    _notificationHubService.AutoLogout(LogoutType.InvalidActivation);
                }

                if (loginResult.ErrorKey == "invalid_credentials")
                {
                    _notificationHubService.AutoLogout(LogoutType.InvalidCredentials);
                }

                return TryResult.Unsucceed<JWToken>();
            }

            // Only a successful login replaces JWToken. A failure leaves the old token (null or
            // invalid), which RefreshToken still treats as needing a login.
            JWToken = new Models.JWToken(loginResult.Result.Token);
            return TryResult.Create(true, JWToken);
        }

        public void ResetSessionToken()
        {
            JWToken = null;
        }

        public void Clean()
        {
            _timelessTokenService.TimelessToken = null;
        }

        public void SetToken(string token)
        {
            // Null or empty input is ignored and leaves the current token unchanged;
            // ResetSessionToken is the way to clear it.
            if (string.IsNullOrEmpty(token))
            {
                return;
            }

            JWToken = new JWToken(token);
        }
    }
}
