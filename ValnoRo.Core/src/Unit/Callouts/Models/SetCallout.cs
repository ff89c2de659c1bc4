/*
 * Callout model with the same JSON keys as GetCallout, except that orders are sent as full Order
 * objects under "orders" instead of as ids. CalloutMapper.ToEntityFromSetCallout copies it into
 * the same CalloutEntity columns.
 */
using System;
using System.Collections.Generic;
using ValnoRo.Core.Unit.Addresses.Models;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Orders.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.Models
{
    public class SetCallout
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Whole orders travel with the callout here; the entity mapping leaves them out.
        /// </summary>
        [JsonProperty(PropertyName = "orders")]
        public IEnumerable<Order> Orders;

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
        /// Only Address.Id reaches the entity, and a null address gives a null AddressId.
        /// </summary>
        [JsonProperty(PropertyName = "address")]
        public Address Address;

        /// <summary>
        /// The entity mapper does not copy the service ids.
        /// </summary>
        [JsonProperty(PropertyName = "service_ids")]
        public IEnumerable<string> ServiceIds;

        [JsonProperty(PropertyName = "orders_total_amount")]
        public double OrdersTotalAmount;

        [JsonProperty(PropertyName = "services_total_amount")]
        public double ServicesTotalAmount;

        [JsonProperty(PropertyName = "total_amount")]
        public double TotalAmount;

        [JsonProperty(PropertyName = "updated")]
        public long Updated;

        /// <summary>
        /// Serialized as given; unlike Updated, it is not copied into CalloutEntity.
        /// </summary>
        [JsonProperty(PropertyName = "deleted")]
        public bool Deleted;
    }
}
