using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for opening and closing the signed-in session.
    /// </summary>
    public interface IApplicationAuthorizationService
    {
        /// <summary>
        /// Returns whether the session is authorized and its connection opened.
        /// </summary>
        Task<bool> Initialize();

        Task LogoutAsync();
    }
}
