using System;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for handling exceptions that the app catches.
    /// </summary>
    public interface IExceptionHandlerService
    {
        void HandleException(Exception exception);

        /// <summary>
        /// Handles the exception without telling the user.
        /// </summary>
        void HandleExceptionWithoutNotify(Exception exception);
    }
}
