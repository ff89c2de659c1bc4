using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Materials.DTO;

namespace ValnoRo.Core.Unit.Materials.API.Abstractions
{
    /// <summary>
    /// REST contract for materials.
    /// </summary>
    public interface IMaterialsApiService
    {
        /// <summary>
        /// Fetches one page of materials changed after the timestamp.
        /// </summary>
        Task<TryApiResult<GetMaterialsResponse>> GetUpdatedMaterials(long updatedTimestamp);
    }
}
