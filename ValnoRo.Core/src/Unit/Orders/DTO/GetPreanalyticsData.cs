/*
 * Request body serialized as department_id and service_codes. The constructor stores both values
 * as given, so a null list is sent as null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class GetPreanalyticsData
    {
        [JsonProperty(PropertyName = "department_id")]
        public string DepartmentId { get; set; }

        [JsonProperty(PropertyName = "service_codes")]
        public List<string> ServiceCodes { get; set; }

        public GetPreanalyticsData(string departmentId, List<string> serviceCodes)
        {
            DepartmentId = departmentId;
            ServiceCodes = serviceCodes;
        }
    }
}
