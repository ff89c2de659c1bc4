/*
 * Holds what is needed to close a callout: its id, a payment type and an optional execution time,
 * serialized under snake_case JSON keys as an offline object.
 */
using System;
using ValnoRo.Core.Unit.OfflineData.Models;
using welbeTra.Core.Units.Payments.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class CloseCalloutData : IOfflineObject
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "payment_type")]
        public PaymentType Type;

        [JsonProperty(PropertyName = "execution_date_time")]
        public DateTime? DateTime;
        
    }
}
