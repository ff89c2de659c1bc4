/*
 * JSON model of a service category. Its "updated" key lands in LastUpdated as a long rather than
 * in a field named Updated.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Services.Models
{
    public class ServiceCategory
    {
        [JsonProperty(PropertyName = "id")]
        public string Id;

        [JsonProperty(PropertyName = "name")]
        public string Name;

        [JsonProperty(PropertyName = "type")]
        public int Type;

        [JsonProperty(PropertyName = "can_edit")]
        public bool CanEdit;

        [JsonProperty(PropertyName = "updated")]
        public long LastUpdated;
    }
}
