/*
 * Holds one route's encoded overview polyline from the JSON reply.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Directions.Models
{
    public class DirectionsRoute
    {
        [JsonProperty(PropertyName = "overview_polyline")]
        public OverviewPolyline OverviewPolyline { get; set; }
    }
}
