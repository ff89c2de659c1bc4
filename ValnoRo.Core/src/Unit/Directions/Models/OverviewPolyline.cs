using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Directions.Models
{
    /// <summary>
    /// The whole route as one encoded polyline string, which the map decodes into points.
    /// </summary>
    public class OverviewPolyline
    {
        [JsonProperty(PropertyName = "points")]
        public string Points { get; set; }
    }
}
