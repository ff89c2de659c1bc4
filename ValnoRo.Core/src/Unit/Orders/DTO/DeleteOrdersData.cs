/*
 * Wraps a single order id as an offline object; Newtonsoft.Json serializes it under the key
 * order_id.
 */
using ValnoRo.Core.Unit.OfflineData.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class DeleteOrdersData : IOfflineObject
    {
        [JsonProperty(PropertyName = "order_id")]
        public string Id { get; set; }

        public DeleteOrdersData(string orderId)
        {
            Id = orderId;
        }
    }
}
