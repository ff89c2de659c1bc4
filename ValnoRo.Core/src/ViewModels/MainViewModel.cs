/*
 * Serves as the main screen after sign-in. The constructor subscribes to auto logout and then
 * starts a login through the application token service in the background. Device synchronization
 * runs only when that login succeeds. The commands open the map, the callout screen and the
 * profile screen, and each command is created on first use.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.ViewModels.CallOut;
using ValnoRo.Core.ViewModels.Profile;
using MvvmCross.Commands;

namespace ValnoRo.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        private readonly IPermissionsService    _permissionsService;
        private readonly IProfileService        _profileService;
        private readonly IApplicationTokenCoreService _applicationTokenCoreService;
        private readonly ISynchronizeService _synchronizeService;
        private readonly ILogOutService _logOutService;

        public override string Title => GetText("CallListString");
        
        public MainViewModel(
            IPermissionsService permissionsService, IProfileService profileService,
            ILogOutService logOutService, IApplicationTokenCoreService applicationTokenCoreService,
            ISynchronizeService synchronizeService)
        {
            _permissionsService = permissionsService;
            _profileService     = profileService;
            _logOutService      = logOutService;
            _applicationTokenCoreService = applicationTokenCoreService;
            _synchronizeService = synchronizeService;
            
            // The subscription is made once per construction of this view model.
            _logOutService.SubscribeAutoLogout();
            
            // The task is not awaited, so the constructor returns before login and synchronization
            // finish.
            ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                // ConfigureAwait(false) lets SynchronizeDevice continue off the captured context,
                // so this block must not touch UI state after the await.
                var loginSuccess = await _applicationTokenCoreService.Login().ConfigureAwait(false);

                if (loginSuccess)
                {
                    await _synchronizeService.SynchronizeDevice();    
                } 
            });
        }

        private IMvxAsyncCommand _showMapCommand;
        
        public IMvxAsyncCommand ShowMapCommand => _showMapCommand ?? (_showMapCommand = new MvxAsyncCommand(() => 
            NavigationService.Navigate<MapViewModel>()));

        private IMvxAsyncCommand _showCallOutCommand;

        public IMvxAsyncCommand ShowCallOutCommand => _showCallOutCommand ?? (_showCallOutCommand = new MvxAsyncCommand(() =>
            NavigationService.Navigate<CallOutViewModel>()));

        private IMvxAsyncCommand _showProfileCommand;

        public IMvxAsyncCommand ShowProfileCommand =>
            _showProfileCommand ?? (_showProfileCommand = new MvxAsyncCommand(() =>
                NavigationService.Navigate<ProfileViewModel>()));
    }
}
