/*
 * Pairs a patient id with its long Updated stamp. It is serialized as "id" and "updated".
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Patients.DbView
{
    public class PatientInfoView
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "updated")]
        public long Updated { get; set; }
    }
}
