/*
 * Holds one discount as read from or written to JSON, with each field bound to a snake_case key
 * through Newtonsoft.Json attributes.
 */
using welbeTra.Core.Units.Discounts.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Discounts.Models
{
    public class Discount
    {
        #region Properties

        [JsonProperty(PropertyName = "id")]
        public string Id;

        [JsonProperty(PropertyName = "name")]
        public string Name;

        [JsonProperty(PropertyName = "type")]
        public DiscountTypeEnum Type;

        [JsonProperty(PropertyName = "value")]
        public double Value;

        /// <summary>
        /// Nullable, so a missing or null date_start stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "date_start")]
        public DateTime? DateStart;

        [JsonProperty(PropertyName = "date_end")]
        public DateTime? DateEnd;

        [JsonProperty(PropertyName = "is_active")]
        public bool IsActive;

        [JsonProperty(PropertyName = "comment")]
        public string Comment;

        [JsonProperty(PropertyName = "discount_services_ids")]
        public List<string> DiscountServicesIds;

        /// <summary>
        /// May be null when the key is absent; ToDiscountDepartmentEntities then yields an empty
        /// list.
        /// </summary>
        [JsonProperty(PropertyName = "department_ids")]
        public List<string> DepartmentIds;

        /// <summary>
        /// Server timestamp that the sync stores and later reads back through MAX(LastUpdated) and
        /// NextPageCursor to decide where the next request starts.
        /// </summary>
        [JsonProperty(PropertyName = "updated")]
        public long LastUpdated;

        #endregion
    }
}
