/*
 * JSON model for one doctor. Its snake_case keys such as "last_name" and "clinic_names" map to
 * PascalCase properties. Updated is a long.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Doctors.Models
{
    public class Doctor
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "paternal_name")]
        public string PaternalName { get; set; }

        [JsonProperty(PropertyName = "clinic_names")]
        public string  ClinicNames { get; set; }

        [JsonProperty(PropertyName = "updated")]
        public long Updated { get; set; }
    }
}
