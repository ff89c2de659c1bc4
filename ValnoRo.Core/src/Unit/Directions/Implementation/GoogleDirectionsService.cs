using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Directions.Abstractions;
using ValnoRo.Core.Unit.Directions.Models;
using ValnoRo.Core.Unit.Network.Interfaces;

namespace ValnoRo.Core.Unit.Directions.Implementation
{
    /// <summary>
    /// Gets a route over HTTP GET: the first point is the origin, the last the destination, and
    /// the ones between are waypoints.
    /// </summary>
    internal class GoogleDirectionsService : IGoogleDirectionsService
    {
        private readonly IRestClientService _restClientService;

        public GoogleDirectionsService(IRestClientService restClientService)
        {
            _restClientService = restClientService;
        }

        public async Task<TryResult<DirectionsResponse>> GetDirectionToWaypoint(List<Location> locations)
        {
            // A route needs two points at least.
            if (locations == null || locations.Count < 2)
            {
                return TryResult.Unsucceed<DirectionsResponse>();
            }

            var url = $"{SettingUriData.BaseUri}/directions" +
                      $"?origin={ToParameter(locations.First())}" +
                      $"&destination={ToParameter(locations.Last())}";

            if (locations.Count > 2)
            {
                var waypoints = string.Join("|", locations.Skip(1).Take(locations.Count - 2).Select(ToParameter));
                url += $"&waypoints={Uri.EscapeDataString(waypoints)}";
            }

            var result = await _restClientService.GetAsync<DirectionsResponse>(url).ConfigureAwait(false);

            if (!result.OperationSucceeded)
            {
                return TryResult.Unsucceed<DirectionsResponse>();
            }

            return TryResult.Create(true, result.Result);
        }

        /// <summary>
        /// "lat,lng" with a dot as decimal separator whatever the device culture.
        /// </summary>
        private static string ToParameter(Location location)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", location.Lat, location.Lon);
        }
    }
}
