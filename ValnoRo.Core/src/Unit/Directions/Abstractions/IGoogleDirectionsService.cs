using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Directions.Models;

namespace ValnoRo.Core.Unit.Directions.Abstractions
{
    /// <summary>
    /// Asks the directions web service for a route through the given points, in their order.
    /// </summary>
    public interface IGoogleDirectionsService
    {
        Task<TryResult<DirectionsResponse>> GetDirectionToWaypoint(List<Location> locations);
    }
}
