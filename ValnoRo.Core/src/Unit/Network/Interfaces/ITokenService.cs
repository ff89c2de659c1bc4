/*
 * Exposes the current JWToken, refreshes it into a tried result, and cleans or resets token state.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    public interface ITokenService
    {
        JWToken JWToken { get; }
        Task<TryResult<JWToken>> RefreshToken();
        void Clean();

        void ResetSessionToken();
    }
}
