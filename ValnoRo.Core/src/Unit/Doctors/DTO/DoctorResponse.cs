/*
 * Deserialization target for a JSON object whose "doctors" array holds Doctor models.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValnoRo.Core.Unit.Doctors.Models;

namespace ValnoRo.Core.Unit.Doctors.DTO
{
    public class DoctorResponse
    {
        [JsonProperty(PropertyName = "doctors")]
        public List<Doctor> Doctors;
    }
}
