/*
 * HandleException is built on HandleExceptionWithoutNotify, so both paths log and report the same
 * way and differ only in the user alert.
 */
using System;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Resources;

namespace ValnoRo.Core.Common.Services
{
    /// <summary>
    /// Logs and reports caught exceptions; HandleException also tells the user.
    /// </summary>
    class ExceptionHandlerService : IExceptionHandlerService
    {
        readonly ILoggerService _loggerService;
        readonly IHockeyAppService _hockeyAppService;
        readonly IUserInteractionService _userInteractionService;

        public ExceptionHandlerService(ILoggerService loggerService, IHockeyAppService hockeyAppService, IUserInteractionService userInteractionService)
        {
            _loggerService = loggerService;
            _hockeyAppService = hockeyAppService;
            _userInteractionService = userInteractionService;
        }

        public void HandleException(Exception exception)
        {
            HandleExceptionWithoutNotify(exception);
            // The alert call is not awaited, and it shows the same internet-or-server message
            // whatever the exception is.
            _userInteractionService.AlertAsync(Translator.GetText("internet_or_server_error"), Translator.GetText("ErrorTitle"), Translator.GetText("OkString"));
        }

        public void HandleExceptionWithoutNotify(Exception exception)
        {
            // The logger runs first; if it throws, the crash reporter never gets the exception.
            _loggerService.LogException(exception);
            _hockeyAppService.LogError(exception);
        }
    }
}
