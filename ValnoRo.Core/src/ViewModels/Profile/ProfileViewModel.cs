/*
 * Shows the signed-in user's full name and offers navigation to the calendar and logout.
 * Initialize fills the name once from the profile service. Later profile updates arrive through
 * the notification hub event and refill it through the same handler. The handler is attached in
 * the constructor and detached in OnDestroy.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.User.Interfaces;

namespace ValnoRo.Core.ViewModels.Profile
{
    public class ProfileViewModel : BaseViewModel
    {
        private readonly IProfileService _profileService;
        private readonly ILogOutService _logOutService;
        private readonly INotificationHubService _notificationHubService;

        private string _fullName;
        private MvxAsyncCommand _showWorkingDaysCommand;
        private MvxAsyncCommand _logoutCommand;

        public override string Title => GetText("ProfileString");

        public ProfileViewModel(IProfileService profileService,
            ILogOutService logOutService,
            INotificationHubService notificationHubService)
        {
            _profileService = profileService;
            _logOutService = logOutService;
            _notificationHubService = notificationHubService;

            // Detached in OnDestroy; while attached, the hub holds a reference to this view model
            // and keeps calling it.
            _notificationHubService.OnProfileUpdated += SetProfile;
        }

        /// <summary>
        /// Ignores sender and args and re-reads the current profile, so Initialize can call it
        /// directly.
        /// </summary>
        private void SetProfile(object sender, EventArgs e)
        {
            var profile = _profileService.Profile;

            // With no profile yet, the previously shown name stays.
            if (profile == null)
                return;

            // The order is last name, name, then paternal name, separated by single spaces.
            FullName = profile.LastName + " " + profile.Name + " " + profile.PaternalName;
        }

        public override Task Initialize()
        {
            SetProfile(this, EventArgs.Empty);

            return base.Initialize();
        }

        public string FullName
        {
            get => _fullName;
            set => SetProperty(ref _fullName, value);
        }

        public IMvxAsyncCommand ShowWorkingDaysCommand => _showWorkingDaysCommand ??
                                                          (_showWorkingDaysCommand = new MvxAsyncCommand(() =>
                                                              NavigationService.Navigate<CalendarViewModel>()));

        /// <summary>
        /// Logout runs inside the internet-checking busy wrapper, with ILogOutService resolved from
        /// the Mvx container each time the command runs.
        /// </summary>
        public IMvxAsyncCommand LogoutCommand =>
            _logoutCommand ?? (_logoutCommand = new MvxAsyncCommand(async () =>
                await ServerCommandWrapperService.InternetServerCommandWrapperWithBusy(
                    async () => await Mvx.Resolve<ILogOutService>().LogOut())));

        public override void OnDestroy()
        {
            base.OnDestroy();

            _notificationHubService.OnProfileUpdated -= SetProfile;
        }
    }
}
