/*
 * Deserializes the "callouts" array of a response into GetCallout items; if the key is absent, the
 * field stays null.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Callouts.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class GetCalloutsResponse
    {
        [JsonProperty(PropertyName = "callouts")]
        public IEnumerable<GetCallout> Callouts;
    }
}
