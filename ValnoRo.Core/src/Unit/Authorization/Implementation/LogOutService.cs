/*
 * Tears down the user session and returns to the authorization screen, either on request through
 * LogOut or automatically when the notification hub raises OnAutoLogout. Both paths share
 * SystemLogOut, which clears profile, credentials and session, then ends the application token and
 * destroys the local database concurrently before navigating. Automatic logout has to be armed
 * with SubscribeAutoLogout; the _isSubscribed flag keeps the handler attached at most once and
 * disarms it after the first firing, so it must be armed again after each automatic logout.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;

namespace ValnoRo.Core.Unit.Authorization.Implementation
{
    public class LogOutService : ILogOutService
    {
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IApplicationTokenCoreService _applicationTokenCoreService;
        private readonly ISessionService _sessionService;
        private readonly ITokenService _tokenService;
        private readonly IAuthorizationService _authorizationService;
        private readonly ICredentialsStorageService _credentialsStorageService;
        private readonly IProfileService _profileService;
        private readonly INotificationHubService _notificationHubService;
        private readonly IUserInteractionService _userInteractionService;
        
        private readonly IDataContextService _dataContextService;
        
        /// <summary>
        /// True while AutoLogout is attached to the hub event; AutoLogout tests and clears it under
        /// a lock so only the first of several concurrent firings goes on.
        /// </summary>
        private bool _isSubscribed;

        public LogOutService(
            IPushNotificationService pushNotificationService, 
            IApplicationTokenCoreService applicationTokenCoreService,
            ISessionService sessionService, 
            ITokenService tokenService,
            IProfileService profileService,
            INotificationHubService notificationHubService,
            IUserInteractionService userInteractionService,
            IDataContextService dataContextService,
            ICredentialsStorageService credentialsStorageService)
        {
            _pushNotificationService = pushNotificationService;
            _applicationTokenCoreService = applicationTokenCoreService;
            _sessionService = sessionService;
            _tokenService = tokenService;
            _profileService = profileService;
            _notificationHubService = notificationHubService;
            _userInteractionService = userInteractionService;
            _dataContextService = dataContextService;
            _credentialsStorageService = credentialsStorageService;
        }

        public async Task LogOut()
        {
            await SystemLogOut();
        }

        /// <summary>
        /// The three synchronous resets run first; token logout and database destruction are then
        /// awaited together with Task.WhenAll, so navigation to AuthorizationViewModel happens only
        /// after both finish, and a failure in either propagates before any navigation. The
        /// navigation service is resolved from the Mvx container at call time rather than injected.
        /// </summary>
        private async Task SystemLogOut()
        {
            _profileService.Logout();
            _credentialsStorageService.ResetCredentials();
            _sessionService.Reset();
            
            await Task.WhenAll(
                _applicationTokenCoreService.LogOut(),
                _dataContextService.DestroyDbAsync());
            
            await Mvx.Resolve<IMvxNavigationService>().Navigate<AuthorizationViewModel>();
        }

        /// <summary>
        /// Repeated calls do nothing while already subscribed, which keeps the handler from being
        /// attached twice and the logout from running twice.
        /// </summary>
        public void SubscribeAutoLogout()
        {
            if(_isSubscribed)
                return;
            
            _isSubscribed = true;
            _notificationHubService.OnAutoLogout += AutoLogout;
        }

        private async void AutoLogout(object sender, LogoutType e)
        {
            // Unauthorized answers to parallel requests arrive on several threads: one logout.
            lock (this)
            {
                if(!_isSubscribed)
                    return;
            
                _isSubscribed = false;
            }
            // Once detached, later hub events are ignored until SubscribeAutoLogout is called
            // again.
            _notificationHubService.OnAutoLogout -= AutoLogout;
            
            // The logout runs only after the user dismisses this alert; its texts come from
            // Translator resource keys.
            await _userInteractionService.AlertAsync(Translator.GetText("AuthorizationErrorPlsRelogin"), Translator.GetText("Attention"), Translator.GetText("OkString"));
            
            await SystemLogOut();
        }
    }
}
