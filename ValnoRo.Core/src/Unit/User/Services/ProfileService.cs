/*
 * Keeps the current Profile in memory and mirrors it in settings under the "Profile" key. It is
 * loaded in the constructor and written back through the private setter on every change.
 * SyncProfile replaces the profile and raises the profile-updated notification only after a
 * successful API call; a failed call keeps the old profile and returns false.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.User.API.Interfaces;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.Unit.User.Models;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.User.Services
{
	public class ProfileService : IProfileService
	{
		private readonly ISettingsBaseService _settingsBaseService;
		private readonly IUserApiService _profileApiService;
		private readonly IInternalNotificationHubService _internalNotificationHubService;

		private Profile _profile;

		public ProfileService(ISettingsBaseService settingsBaseService, 
			IUserApiService profileApiService, 
			IInternalNotificationHubService internalNotificationHubService)
		{
			_settingsBaseService = settingsBaseService;
			_profileApiService = profileApiService;
			_internalNotificationHubService = internalNotificationHubService;

			_profile = _settingsBaseService.Get<Profile>(null, "Profile");
		}

		public Profile Profile 
		{
			get { return _profile; }
			private set
			{
				_profile = value;
                _settingsBaseService.Set(value, "Profile");
			}
		}

		public async Task<bool> SyncProfile()
		{
			var profileTryResult = await _profileApiService.GetProfile();

			if (!profileTryResult.OperationSucceeded)
				return false;

			// The profile is assigned, and so persisted, before the notification fires, so
			// listeners read the new value.
			Profile = profileTryResult.Result;
			_internalNotificationHubService.ProfileUpdated();

			return true;
        }

        public void Logout()
        {
            // Setting null also writes null to settings, and callers that read
            // Profile.DepartmentId then get a NullReferenceException until SyncProfile succeeds
            // again.
            Profile = null;
        }
    }
}
