/*
 * Fetches the user profile from the server as a tried API result.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.User.Models;

namespace ValnoRo.Core.Unit.User.API.Interfaces
{
    public interface IUserApiService
    {
        Task<TryApiResult<Profile>> GetProfile();
    }
}
