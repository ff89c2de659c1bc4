/*
 * Coordinates login, logout, pause and resume by delegating to the authorization and lifecycle
 * services, and triggers a device synchronization on resume. Login shares one in-flight task among
 * overlapping callers. A cached logged-in flag makes repeat logins return true without calling the
 * authorization service until LogOut clears it.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using MvvmCross;

namespace ValnoRo.Core.Common.Services
{
    public class ApplicationTokenCoreService : IApplicationTokenCoreService
    {
        private readonly ISynchronizeService _synchronizeService;
        private readonly IApplicationAuthorizationService _applicationAuthorizationService;
        private readonly IApplicationLifecycleManagerService _applicationLifecycleManagerService;

        private Task<bool> _loginTask;
        private bool _loggedIn;

        public ApplicationTokenCoreService(ISynchronizeService synchronizeService,
            IApplicationAuthorizationService applicationAuthorizationService
            , IApplicationLifecycleManagerService applicationLifecycleManagerService
        )
        {
            _synchronizeService = synchronizeService;
            _applicationAuthorizationService = applicationAuthorizationService;
            _applicationLifecycleManagerService = applicationLifecycleManagerService;
        }

        public Task<bool> Login()
        {
            // A new attempt starts only when none exists or the last one has finished; while one
            // is pending, every caller gets that same task.
            if (_loginTask?.IsCompleted ?? true)
            {
                _loginTask = MakeLogin();
            }

            return _loginTask;
        }

        public async Task<bool> MakeLogin()
        {
            if (_loggedIn)
            {
                return true;
            }

            try
            {
                // The assignment records the result, so after one success later calls return at
                // the check above.
                return _loggedIn = await _applicationAuthorizationService.Initialize().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return false;
            }
        }

        public async Task LogOut()
        {
            await _applicationAuthorizationService.LogoutAsync();
            _loginTask = null;
            // Resetting the flag makes the next Login go back to Initialize instead of answering
            // true from the cache.
            _loggedIn = false;
        }

        public Task Pause()
        {
            return _applicationLifecycleManagerService.Pause();
        }

        public async Task Resume()
        {
            // Synchronization runs whether or not the socket reopened, because the result of
            // Resume is discarded.
            await _applicationLifecycleManagerService.Resume();
            await _synchronizeService.SynchronizeDevice();
        }
    }
}
