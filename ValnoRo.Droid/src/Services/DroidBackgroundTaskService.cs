using System;
using System.Threading.Tasks;
using ValnoRo.Core.PlatformAbstractions;

namespace ValnoRo.Droid.Services
{
    /// <summary>
    /// Android keeps the process running for a while in the background, so the work just runs on
    /// the thread pool.
    /// </summary>
    public class DroidBackgroundTaskService : IBackgroundTaskService
    {
        public Task RunTaskInBackground(Func<Task> task) => Task.Run(task);
    }
}
