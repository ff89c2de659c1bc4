/*
 * Declares an async LogOut method and a synchronous SubscribeAutoLogout method.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Authorization.Interfaces
{
    public interface ILogOutService
    {
        Task LogOut();
        void SubscribeAutoLogout();
    }
}
