/*
 * Serializable holder for query text, count and page under the JSON keys "query", "count" and
 * "page".
 */
using Newtonsoft.Json;
using ValnoRo.Core.Unit.Doctors.DbViews;

namespace ValnoRo.Core.Unit.Doctors.DTO
{
    public class DoctorData
    {
        [JsonProperty(PropertyName = "query")]
        public string Query;

        [JsonProperty(PropertyName = "count")]
        public int Count;

        [JsonProperty(PropertyName = "page")]
        public int Page;


        public DoctorData(string query, int count, int page)
        {
            // Values are stored as given, with no range checks.
            Query = query;
            Count = count;
            Page = page;
        }
    }
}
