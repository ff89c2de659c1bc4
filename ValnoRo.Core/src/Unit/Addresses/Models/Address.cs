/*
 * JSON shape of an address inside a callout. Newtonsoft reads it with the snake_case names below,
 * and AddressMapper turns it into an AddressEntity.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Addresses.Models
{
    /// <summary>
    /// Wire shape of a visit address as it comes inside a callout.
    /// </summary>
    public class Address
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "building_name")]
        public string BuildingName { get; set; }
        [JsonProperty(PropertyName = "building_number")]
        public string BuildingNumber { get; set; }
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
        /// <summary>
        /// Coordinates are nullable, so an absent or null value stays null instead of becoming 0 or
        /// failing to deserialize.
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }
        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }
    }
}
