using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Materials.DTO;

namespace ValnoRo.Core.Unit.Materials.API.Abstractions
{
    /// <summary>
    /// REST contract for material categories.
    /// </summary>
    public interface IMaterialCategoriesApiService
    {
        /// <summary>
        /// Fetches one page of material categories changed after the timestamp.
        /// </summary>
        Task<TryApiResult<GetMaterialCategoriesResponse>> GetUpdatedMaterialCategories(long timestamp);
    }
}
