/*
 * Reply body for adding a payment, reading the JSON updated value into LastUpdated.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Payments.DTO
{
    public class AddPaymentResponse
    {
        [JsonProperty(PropertyName = "updated")]
        public long LastUpdated;
    }
}
