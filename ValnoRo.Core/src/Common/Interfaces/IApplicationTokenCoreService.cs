using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for signing the app's session in and out.
    /// </summary>
    public interface IApplicationTokenCoreService
    {
        /// <summary>
        /// Returns whether the session is logged in.
        /// </summary>
        Task<bool> Login();

        Task LogOut();
    }
}
