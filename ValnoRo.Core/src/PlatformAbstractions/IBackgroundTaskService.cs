using System;
using System.Threading.Tasks;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Runs work that must finish even when the app goes to the background.
    /// </summary>
    public interface IBackgroundTaskService
    {
        Task RunTaskInBackground(Func<Task> task);
    }
}
