using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Discounts.DTO;

namespace ValnoRo.Core.Unit.Discounts.API.Abstractions
{
    /// <summary>
    /// REST contract for discounts.
    /// </summary>
    public interface IDiscountsApiService
    {
        /// <summary>
        /// Fetches one page of discounts changed after the timestamp.
        /// </summary>
        Task<TryApiResult<GetDiscountsResponse>> GetUpdatedDiscounts(long timestamp);
    }
}
