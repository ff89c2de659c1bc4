/*
 * Request body that sends locally held patient ids and their Updated stamps under the JSON key
 * "patients_info".
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Patients.DbView;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Patients.DTO
{
    public class ActualizePatientData
    {
        [JsonProperty(PropertyName = "patients_info")]
        public List<PatientInfoView> PatientsInfo;

        public ActualizePatientData(List<PatientInfoView> patientsInfo)
        {
            PatientsInfo = patientsInfo;
        }
    }
}
