/*
 * Describes one preanalytic tube read from JSON: its string Id, integer ExtId, name, color text
 * and a whole-number quantity.
 */
using Newtonsoft.Json;
using SQLite;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class PreanalyticTube
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("ext_id")]
        public int ExtId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("color")]
        public string Color { get; set; }
        [JsonProperty("quantity")]
        public int Quantity { get; set; }
    }
}
