using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for reconnecting or disconnecting when the app resumes or pauses.
    /// </summary>
    public interface IApplicationLifecycleManagerService
    {
        /// <summary>
        /// Returns whether the connection was opened.
        /// </summary>
        Task<bool> Resume();

        Task Pause();
    }
}
