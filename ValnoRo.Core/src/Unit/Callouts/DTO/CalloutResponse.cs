/*
 * Deserializes a response that holds only a numeric "updated" value.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class CalloutResponse
    {
        [JsonProperty(PropertyName = "updated")]
        public long Updated { get; set; }
    }
}
