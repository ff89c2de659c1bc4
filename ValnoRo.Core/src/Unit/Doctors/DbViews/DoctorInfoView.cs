/*
 * Pairs a doctor id with its "updated" value, both mapped to lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Doctors.DbViews
{
    public class DoctorInfoView
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "updated")]
        public long Updated { get; set; }
    }
}
