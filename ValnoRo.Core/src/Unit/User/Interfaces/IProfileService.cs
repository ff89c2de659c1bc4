/*
 * Exposes the current profile, syncs it with a bool outcome, and logs out.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Unit.User.Models;

namespace ValnoRo.Core.Unit.User.Interfaces
{
    public interface IProfileService
    {
        Profile Profile { get; }
        Task<bool> SyncProfile();
        void Logout();
    }
}
