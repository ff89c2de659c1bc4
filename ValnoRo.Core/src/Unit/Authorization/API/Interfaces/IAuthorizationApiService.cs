/*
 * Declares an async login call that takes a login and password and returns a TryApiResult wrapping
 * an AuthorizationResponse.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Authorization.DTO;

namespace ValnoRo.Core.Unit.Authorization.API.Interfaces
{
    public interface IAuthorizationApiService
    {
        Task<TryApiResult<AuthorizationResponse>> Login(string login, string password);
    }
}
