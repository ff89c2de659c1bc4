/*
 * Keeps a temporary JWToken in memory only; Reset clears it to null, and nothing here persists or
 * validates it.
 */
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    class SessionService : ISessionService
    {
        private JWToken _tempToken;
        public JWToken TempToken { get => _tempToken;
            set
            {
                _tempToken = value;
            }
        }

        public void Reset()
        {
            _tempToken = null;
        }
    }
}
