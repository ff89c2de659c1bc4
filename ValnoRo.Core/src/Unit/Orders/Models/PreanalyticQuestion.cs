/*
 * Carries one preanalytic question and its answer as read from JSON; ExtId is an integer key kept
 * beside the string Id, and InfoOnly is a boolean bound to info_only.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class PreanalyticQuestion
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("ext_id")]
        public int ExtId { get; set; }
        [JsonProperty("question")]
        public string Question { get; set; }
        [JsonProperty("answer")]
        public string Answer { get; set; }
        [JsonProperty("info_only")]
        public bool InfoOnly { get; set; }
    }
}
