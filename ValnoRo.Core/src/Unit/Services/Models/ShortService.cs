/*
 * JSON model of a service's own fields, mapped to snake_case keys. Service extends it with
 * per-department info.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Services.Models
{
    public class ShortService
    {
        [JsonProperty(PropertyName = "id")]
        public string Id;

        [JsonProperty(PropertyName = "code")]
        public string Code;

        [JsonProperty(PropertyName = "name")]
        public string Name;

        [JsonProperty(PropertyName = "remark")]
        public string Remark;

        [JsonProperty(PropertyName = "questions")]
        public bool Questions;

        [JsonProperty(PropertyName = "is_discount_allowed")]
        public bool IsDiscountAllowed;

        [JsonProperty(PropertyName = "ext_id")]
        public string ExtId;

        /// <summary>
        /// Base price of the service. DepartmentServiceInfo carries a separate per-department
        /// Price.
        /// </summary>
        [JsonProperty(PropertyName = "default_price")]
        public double DefaultPrice;

        [JsonProperty(PropertyName = "category_id")]
        public string CategoryId;

        /// <summary>
        /// Change marker kept as a long under the "updated" key. A service's LastUpdated is what
        /// the sync paging is built on.
        /// </summary>
        [JsonProperty(PropertyName = "updated")]
        public long LastUpdated;

        /// <summary>
        /// Ids of the component services linked to this service.
        /// </summary>
        [JsonProperty(PropertyName = "component_ids")]
        public IEnumerable<string> ComponentIds;

        [JsonProperty(PropertyName = "is_active")]
        public bool IsActive;

        [JsonProperty(PropertyName = "plu")]
        public int Plu;
    }
}
