using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Materials.DbViews;

namespace ValnoRo.Core.Unit.Materials.Services.Abstractions
{
    /// <summary>
    /// Contract for reading materials from the local cache.
    /// </summary>
    public interface IMaterialsCacheService
    {
        /// <summary>
        /// Service and material pairs for the given service ids.
        /// </summary>
        Task<List<ServiceMaterialView>> GetMaterialsForSavedOrder(List<string> serviceIds);
    }
}
