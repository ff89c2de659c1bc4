using System;
using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Runs a command that talks to the server and handles its exceptions, so that callers never
    /// see them.
    /// </summary>
    public interface IServerCommandWrapperService
    {
        /// <summary>
        /// Runs the command unless another busy command is still running; then it is skipped.
        /// </summary>
        Task ServerCommandWrapperWithBusy(Func<Task> command);

        /// <summary>
        /// Like ServerCommandWrapperWithBusy, but first tells the user when the device is offline
        /// and then does not run the command.
        /// </summary>
        Task InternetServerCommandWrapperWithBusy(Func<Task> command);

        /// <summary>
        /// Runs the command alongside any others; an exception is reported to the user.
        /// </summary>
        Task ServerCommandWrapperParallel(Func<Task> command);

        /// <summary>
        /// Runs the command alongside any others; an exception is only logged.
        /// </summary>
        Task ServerCommandWrapperParallelWithoutNotify(Func<Task> command);
    }
}
