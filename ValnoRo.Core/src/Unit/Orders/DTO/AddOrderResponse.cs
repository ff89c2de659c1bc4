/*
 * Receives the reply's "updated" value as a long in Time.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class AddOrderResponse
    {
        [JsonProperty(PropertyName = "updated")]
        public long Time;
    }
}
