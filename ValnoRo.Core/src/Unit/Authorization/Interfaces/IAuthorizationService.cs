/*
 * Declares an async login from login and password, returning a TryResult of string.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.Unit.Authorization.Interfaces
{
    public interface IAuthorizationService
    {
        Task<TryResult<string>> Login(string login, string password);
    }
}
