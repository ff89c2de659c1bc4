/*
 * Serializable list of doctor ids under the JSON key "ids".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValnoRo.Core.Unit.Doctors.DbViews;

namespace ValnoRo.Core.Unit.Doctors.DTO
{
    public class DoctorInfoData
    {
        [JsonProperty(PropertyName = "ids")]
        public List<string> Ids;

        public DoctorInfoData(List<string> ids)
        {
            Ids = ids;
        }
    }
}
