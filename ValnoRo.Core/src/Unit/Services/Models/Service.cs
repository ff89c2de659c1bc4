/*
 * Full service model: the ShortService fields plus its per-department info records.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Services.Models
{
    public class Service : ShortService
    {
        [JsonProperty(PropertyName = "department_service_info")]
        public IEnumerable<DepartmentServiceInfo> DepartmentServiceInfos;
    }
}
