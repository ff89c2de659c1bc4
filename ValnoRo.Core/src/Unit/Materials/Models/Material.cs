/*
 * JSON model of a material as the server sends it. Newtonsoft.Json maps each snake_case property
 * onto a public field.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Materials.Models
{
    public class Material
    {
        [JsonProperty(PropertyName = "id")]
        public string Id;

        [JsonProperty(PropertyName = "ext_id")]
        public string ExtId;

        [JsonProperty(PropertyName = "code")]
        public string Code;

        [JsonProperty(PropertyName = "name")]
        public string Name;

        [JsonProperty(PropertyName = "description")]
        public string Description;

        [JsonProperty(PropertyName = "color")]
        public string Color;

        [JsonProperty(PropertyName = "category_id")]
        public string CategoryId;

        [JsonProperty(PropertyName = "is_active")]
        public bool IsActive;

        /// <summary>
        /// Filled from the JSON "updated" property and copied unchanged into
        /// MaterialEntity.LastUpdated by MaterialMapper.
        /// </summary>
        [JsonProperty(PropertyName = "updated")]
        public long LastUpdated;
    }
}
