/*
 * Request body that sends a list of patient ids under the JSON key "ids".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Patients.DTO
{
    public class PatientInfoData
    {
        [JsonProperty(PropertyName = "ids")]
        public List<string> Ids;

        public PatientInfoData(List<string> patientIds)
        {
            Ids = patientIds;
        }
    }
}
