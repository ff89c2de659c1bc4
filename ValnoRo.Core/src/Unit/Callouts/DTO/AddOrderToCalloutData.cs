/*
 * Carries a callout id and one order as a JSON payload under the keys "id" and "order", and can be
 * queued as an offline object.
 */
using ValnoRo.Core.Unit.OfflineData.Models;
using ValnoRo.Core.Unit.Orders.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class AddOrderToCalloutData : IOfflineObject
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "order")]
        public Order Order;

        public AddOrderToCalloutData(string id, Order order)
        {
            Id = id;
            Order = order;
        }
    }
}
