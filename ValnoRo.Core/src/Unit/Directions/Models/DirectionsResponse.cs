using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Directions.Models
{
    /// <summary>
    /// Answer of the directions web service; only the routes are read.
    /// </summary>
    public class DirectionsResponse
    {
        [JsonProperty(PropertyName = "routes")]
        public List<DirectionsRoute> Routes { get; set; }
    }
}
