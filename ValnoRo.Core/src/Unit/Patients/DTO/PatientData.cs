/*
 * Request body for a paged patient search. It carries the query text, the page size and the page
 * number under their JSON keys.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Patients.DTO
{
    public class PatientData
    {
        [JsonProperty(PropertyName = "query")]
        public string Query;
        [JsonProperty(PropertyName = "count")]
        public int Count;
        [JsonProperty(PropertyName = "page")]
        public int Page;

        public PatientData(string query, int count, int page)
        {
            Query = query;
            Count = count;
            Page = page;
        }
    }
}
