/*
 * Receives the "orders" array of a reply; Orders stays null when that key is missing.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Orders.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class GetOrdersResponse
    {
        [JsonProperty(PropertyName = "orders")]
        public IEnumerable<Order> Orders;
    }
}
