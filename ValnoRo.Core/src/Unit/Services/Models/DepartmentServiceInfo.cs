/*
 * JSON model, read through Newtonsoft key names, for one service's settings in one department:
 * price, working days, discount flag, deletion flag and the material ids involved.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Services.Models
{
    public class DepartmentServiceInfo
    {
        [JsonProperty(PropertyName = "id")]
        public string Id;

        /// <summary>
        /// DepartmentServiceInfoMapper.ToEntity does not copy this list.
        /// MaterialDepartmentServiceMapper.ToEntities takes a material id list of this type.
        /// </summary>
        [JsonProperty(PropertyName = "material_ids")]
        public IEnumerable<string> MaterialIds;

        [JsonProperty(PropertyName = "department_id")]
        public string DepartmentId;

        [JsonProperty(PropertyName = "service_id")]
        public string ServiceId;

        [JsonProperty(PropertyName = "price")]
        public double Price;

        [JsonProperty(PropertyName = "working_days")]
        public int WorkingDays;

        /// <summary>
        /// Also left out by ToEntity.
        /// </summary>
        [JsonProperty(PropertyName = "deleted")]
        public bool IsDeleted;

        [JsonProperty(PropertyName = "updated")]
        public long Updated;
        
        [JsonProperty(PropertyName = "discount_allowed")]
        public bool IsDiscountAllowedForDepartment;
    }
}
