using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Posts with the session token, renewing the token first when needed.
    /// </summary>
    public interface IHttpAuthRestService
    {
        /// <summary>
        /// Fails without sending when no valid token can be had.
        /// </summary>
        Task<TryResult<TResponse>> TryPostAsync<TRequest, TResponse>(TRequest data, string url) where TResponse : class;
    }
}
