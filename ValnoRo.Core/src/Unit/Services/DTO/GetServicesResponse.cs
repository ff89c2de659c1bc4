/*
 * Reply body for the services query, reading the JSON services array as ShortService items.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Services.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Services.DTO
{
    public class GetServicesResponse
    {
        [JsonProperty(PropertyName = "services")]
        public IEnumerable<ShortService> Services;
    }
}
