/*
 * Response body whose "updated" field is read as a long.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Patients.DTO
{
    public class UpdatePatientResponse
    {
        [JsonProperty(PropertyName = "updated")]
        public long Updated { get; set; }
    }
}
