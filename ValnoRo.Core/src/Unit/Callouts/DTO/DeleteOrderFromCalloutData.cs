/*
 * Names a callout and one of its orders to remove, and is stored as an offline object.
 */
using ValnoRo.Core.Unit.OfflineData.Models;
using ValnoRo.Core.Unit.Orders.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class DeleteOrderFromCalloutData : IOfflineObject
    {
        /// <summary>
        /// The callout id is serialized as "callout_id", not as "id" like the other callout
        /// payloads.
        /// </summary>
        [JsonProperty(PropertyName = "callout_id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "order_id")]
        public string OrderId;

        public DeleteOrderFromCalloutData(string calloutId,string orderId)
        {
            Id = calloutId;
            OrderId = orderId;
        }

    }
}
