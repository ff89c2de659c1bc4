/*
 * Callout model deserialized from snake_case JSON. Besides the fields that CalloutMapper copies
 * into CalloutEntity, it carries order ids, service ids and a deleted flag, which that mapper does
 * not copy.
 */
using System;
using System.Collections.Generic;
using ValnoRo.Core.Unit.Addresses.Models;
using ValnoRo.Core.Unit.Callouts.Enums;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.Models
{
    public class GetCallout
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Order ids as plain strings, unlike SetCallout, which carries full Order objects.
        /// </summary>
        [JsonProperty(PropertyName = "order_ids")]
        public IEnumerable<string> OrderIds;

        [JsonProperty(PropertyName = "department_id")]
        public string DepartmentId;

        [JsonProperty(PropertyName = "city_id")]
        public string CityId;

        [JsonProperty(PropertyName = "creator_id")]
        public string CreatorId;

        [JsonProperty(PropertyName = "responsible_user_id")]
        public string ResponsibleUserId;

        [JsonProperty(PropertyName = "status")]
        public CalloutStatusEnum Status;

        [JsonProperty(PropertyName = "scheduled_date_time")]
        public DateTime? SheduledDateTime;

        [JsonProperty(PropertyName = "creation_date_time")]
        public DateTime? CreationDateTime;

        [JsonProperty(PropertyName = "execution_date_time")]
        public DateTime? ExecutionDateTime;

        /// <summary>
        /// When mapped to an entity, only the address id is kept, and a null address gives a null
        /// AddressId.
        /// </summary>
        [JsonProperty(PropertyName = "address")]
        public Address Address;

        [JsonProperty(PropertyName = "service_ids")]
        public IEnumerable<string> ServiceIds;

        [JsonProperty(PropertyName = "orders_total_amount")]
        public double OrdersTotalAmount;

        [JsonProperty(PropertyName = "services_total_amount")]
        public double ServicesTotalAmount;

        [JsonProperty(PropertyName = "total_amount")]
        public double TotalAmount;

        /// <summary>
        /// Copied unchanged into CalloutEntity.Updated.
        /// </summary>
        [JsonProperty(PropertyName = "updated")]
        public long Updated;

        /// <summary>
        /// If the "deleted" key is missing, Deleted stays false, the default for bool.
        /// </summary>
        [JsonProperty(PropertyName = "deleted")]
        public bool Deleted;
    }
}
