/*
 * Tracks the app's authorization status and opens or closes the socket connection to match it.
 * Initialize and LogoutAsync both hold a one-slot semaphore, so they never overlap and each sees
 * the status the other left. Status starts as Unauthorized, becomes Authorized on Initialize,
 * drops to Disconnected if the socket fails to open, and returns to Unauthorized on logout.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using System;
using System.Threading;


namespace ValnoRo.Core.Common.Services
{
    class ApplicationAuthorizationService: IApplicationAuthorizationService, IApplicationAuthorizationStatusService
    {
        private readonly ILoggerService _loggerService;
        private readonly ISocketAdapterService _socketAdapterService;

        /// <summary>
        /// An initial and maximum count of one makes this a mutual-exclusion lock that can be held
        /// across awaits.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1, 1);

        public AuthStatus Status { get; private set; } = AuthStatus.Unauthorized;

        public ApplicationAuthorizationService(ILoggerService loggerService,
           ISocketAdapterService socketAdapterService
        )
        {
            _loggerService = loggerService;
            _socketAdapterService = socketAdapterService;
        }

        public async Task<bool> Initialize()
        {
            await _blocker.WaitAsync().ConfigureAwait(false);

            try
            {
                if(Status == AuthStatus.Authorized)
                {
                    return true;
                }

                // Status is set before the socket opens, so a false result or an exception moves
                // it to Disconnected, not back to Unauthorized, and a later Initialize retries the
                // open.
                Status = AuthStatus.Authorized;
                var connected = await _socketAdapterService.OpenAsync().ConfigureAwait(false);
                if (!connected)
                {
                    Status = AuthStatus.Disconnected;
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception);
                Status = AuthStatus.Disconnected;
                return false;
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task LogoutAsync()
        {
            await _blocker.WaitAsync().ConfigureAwait(false);

            try
            {
                if (Status == AuthStatus.Unauthorized)
                {
                    return;
                }
                await _socketAdapterService.CloseAsync();
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception);
            }
            finally
            {
                // Runs on every path, including the early return and a failed close, so logout
                // always ends Unauthorized.
                Status = AuthStatus.Unauthorized;
                _blocker.Release();
            }
        }
    }
}
