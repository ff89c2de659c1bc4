/*
 * Describes one service line of an order as exchanged in JSON, each property bound to a snake_case
 * name such as order_id. Price, amount and discount are doubles; IsRefunded together with
 * OrderRefundId marks a refund, and Questions is only a boolean flag, not a list of questions.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class OrderService
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "order_id")]
        public string OrderId { get; set; }
        [JsonProperty(PropertyName = "service_id")]
        public string ServiceId { get; set; }
        /// <summary>
        /// Serialized as a JSON number; no rounding is applied here.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public double Price { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public double Amount { get; set; }
        [JsonProperty(PropertyName = "discount_amount")]
        public double DiscountAmount { get; set; }
        [JsonProperty(PropertyName = "is_refunded")]
        public bool IsRefunded { get; set; }
        [JsonProperty(PropertyName = "order_refund_id")]
        public string OrderRefundId { get; set; }
        [JsonProperty(PropertyName = "is_discount_allowed")]
        public bool IsDiscountAllowed { get; set; }
        [JsonProperty(PropertyName = "working_days")]
        public int WorkingDays { get; set; }
        [JsonProperty(PropertyName = "questions")]
        public bool Questions { get; set; }
    }
}
