/*
 * Response body whose "patients" array is read into Patient models.
 */
using ValnoRo.Core.Unit.Patients.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Patients.DTO
{
    public class PatientResponse
    {
        [JsonProperty(PropertyName = "patients")]
        public List<Patient> Patients;
    }
}
