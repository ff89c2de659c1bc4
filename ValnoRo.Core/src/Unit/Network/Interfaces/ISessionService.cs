/*
 * Holds a settable temporary JWToken and a way to reset the session.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    public interface ISessionService
    {
        JWToken TempToken { get; set; }

        void Reset();
    }
}
