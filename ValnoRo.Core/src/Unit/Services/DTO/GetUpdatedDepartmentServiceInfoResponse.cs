/*
 * Reply body for the department service info query, reading the department_service_info array into
 * DepartmentServiceInfos.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Services.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Services.DTO
{
    public class GetUpdatedDepartmentServiceInfoResponse
    {
        [JsonProperty(PropertyName = "department_service_info")]
        public IEnumerable<DepartmentServiceInfo> DepartmentServiceInfos;
    }
}
