/*
 * JSON model of a material category from the server; Newtonsoft.Json fills the public fields from
 * the snake_case names, and MaterialCategoryMapper copies them into MaterialCategoryEntity.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Materials.Models
{
    public class MaterialCategory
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
