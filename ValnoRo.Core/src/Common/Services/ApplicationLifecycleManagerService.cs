/*
 * Reopens or closes the socket as the app resumes, pauses, or gains and loses network
 * connectivity, but only while the authorization status is neither Unauthorized nor DeviceExpired.
 * The constructor subscribes to the connectivity service's Connected event, and its handler routes
 * to Resume or Pause.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.PlatformAbstractions;
using Plugin.Connectivity.Abstractions;


namespace ValnoRo.Core.Common.Services
{
    class ApplicationLifecycleManagerService : IApplicationLifecycleManagerService
    {
        private readonly ISocketAdapterService _socketAdapterService;
        private readonly IApplicationAuthorizationStatusService _applicationAuthStatusService;

        private readonly IBackgroundTaskService _backgroundService;


        public ApplicationLifecycleManagerService(
            IBackgroundTaskService backgroundService,
            ISocketAdapterService socketAdapterService,
            IApplicationAuthorizationStatusService applicationAuthStatusService,
            IConnectivityService connectivityService)
        {
            _backgroundService = backgroundService;
            _socketAdapterService = socketAdapterService;
            _applicationAuthStatusService = applicationAuthStatusService;
            connectivityService.Connected += OnConnectivityChanged;

        }

        public async Task<bool> Resume()
        {
            // Disconnected and Authorized both fall through, so a resume retries the socket after
            // an earlier failed open.
            if(_applicationAuthStatusService.Status == AuthStatus.Unauthorized || _applicationAuthStatusService.Status == AuthStatus.DeviceExpired)
            {
                return false;
            }
            
            return await _socketAdapterService.OpenAsync();
        }

        public async Task Pause()
        {
            // The close is passed as a delegate to the background task service instead of being
            // called directly.
            await _backgroundService.RunTaskInBackground(_socketAdapterService.CloseAsync);
        }

        private async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Pause has no status check of its own, so this guard keeps a lost connection from
            // starting a close for a logged-out or expired device.
            if (_applicationAuthStatusService.Status == AuthStatus.Unauthorized || _applicationAuthStatusService.Status == AuthStatus.DeviceExpired)
            {
                return;
            }

            if (e.IsConnected)
            {
                await Resume().ConfigureAwait(false);
            }
            else
            {
                await Pause().ConfigureAwait(false);
            }
        }
    }
}
