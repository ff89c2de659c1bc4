using System;
using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for running server commands from the screens.
    /// </summary>
    public interface IServerCommandWrapperService
    {
        Task ServerCommandWrapperWithBusy(Func<Task> command);

        /// <summary>
        /// Like ServerCommandWrapperWithBusy, but first checks the internet connection.
        /// </summary>
        Task InternetServerCommandWrapperWithBusy(Func<Task> command);

        Task ServerCommandWrapperParallel(Func<Task> command);

        /// <summary>
        /// Like ServerCommandWrapperParallel, but does not tell the user about failures.
        /// </summary>
        Task ServerCommandWrapperParallelWithoutNotify(Func<Task> command);
    }
}
