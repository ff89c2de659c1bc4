/*
 * Runs screen commands and passes any exception they throw to the exception handler instead of
 * letting it escape. The busy variants share the _isBusy flag: while one busy command runs, a
 * second busy call returns without running or reporting anything. The internet variant first
 * checks connectivity and shows an alert when offline. The parallel variants never touch the flag;
 * one reports failures normally, the other through HandleExceptionWithoutNotify.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Resources;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// Runs server commands for the screens. Busy commands run one at a time, so a second tap
    /// while one is running does nothing; parallel commands always run.
    /// </summary>
    internal class ServerCommandWrapperService : IServerCommandWrapperService
    {
        readonly IConnectivityService _connectivityService;
        readonly IUserInteractionService _userInteractionService;
        readonly IExceptionHandlerService _exceptionHandlerService;

        /// <summary>
        /// 1 while a busy command runs.
        /// </summary>
        int _isBusy;

        public ServerCommandWrapperService(IConnectivityService connectivityService,
            IUserInteractionService userInteractionService,
            IExceptionHandlerService exceptionHandlerService)
        {
            _connectivityService = connectivityService;
            _userInteractionService = userInteractionService;
            _exceptionHandlerService = exceptionHandlerService;
        }

        public async Task ServerCommandWrapperWithBusy(Func<Task> command)
        {
            // Sets the flag to 1 only if it was 0, in one atomic step, and returns the old value.
            // A nonzero result means another busy command holds the flag, so this call is dropped,
            // not queued.
            if (Interlocked.CompareExchange(ref _isBusy, 1, 0) != 0)
            {
                return;
            }

            try
            {
                await command().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                _exceptionHandlerService.HandleException(exception);
            }
            finally
            {
                // The flag is cleared in finally, so a command that fails still frees it for the
                // next one.
                Interlocked.Exchange(ref _isBusy, 0);
            }
        }

        public async Task InternetServerCommandWrapperWithBusy(Func<Task> command)
        {
            // Connectivity is checked before the busy flag, so an offline tap only shows the alert
            // and never takes the flag.
            if (!_connectivityService.IsConnected)
            {
                await _userInteractionService.AlertAsync(Translator.GetText("NoInternetConnectionString"), string.Empty, Translator.GetText("OkString")).ConfigureAwait(false);
                return;
            }

            await ServerCommandWrapperWithBusy(command).ConfigureAwait(false);
        }

        public async Task ServerCommandWrapperParallel(Func<Task> command)
        {
            try
            {
                await command().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                _exceptionHandlerService.HandleException(exception);
            }
        }

        public async Task ServerCommandWrapperParallelWithoutNotify(Func<Task> command)
        {
            try
            {
                await command().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                _exceptionHandlerService.HandleExceptionWithoutNotify(exception);
            }
        }
    }
}
