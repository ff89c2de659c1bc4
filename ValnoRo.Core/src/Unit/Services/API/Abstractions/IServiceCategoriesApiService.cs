/*
 * Fetches service categories updated since a long timestamp, as a tried API result.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Services.DTO;

namespace ValnoRo.Core.Unit.Services.API.Abstractions
{
    public interface IServiceCategoriesApiService
    {
        Task<TryApiResult<GetServiceCategoriesResponse>> GetUpdatedServiceCategories(long timestamp);
    }
}
