/*
 * A payment record sent to the payment service as the body of its add call. Every property maps to
 * a snake_case JSON name, and the class implements IOfflineObject.
 */
using ValnoRo.Core.Unit.OfflineData.Models;
using welbeTra.Core.Units.Payments.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Payments.Models
{
    public class Payment : IOfflineObject
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        
        [JsonProperty(PropertyName = "type")]
        public PaymentType Type { get; set; }
        
        [JsonProperty(PropertyName = "article_id")]
        public string ArticleId { get; set; }
        
        /// <summary>
        /// Amount is a double, so fractional values are subject to binary floating-point rounding.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public double Amount { get; set; }
        
        [JsonProperty(PropertyName = "department_id")]
        public string DepartmentId { get; set; }
        
        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }
        
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
        
        [JsonProperty(PropertyName = "cashbox_id")]
        public string CashboxId { get; set; }
        
        /// <summary>
        /// CreationDate is a plain long rather than a date type, and nothing here fixes its unit.
        /// </summary>
        [JsonProperty(PropertyName = "creation_date")]
        public long CreationDate { get; set; }
    }
}
