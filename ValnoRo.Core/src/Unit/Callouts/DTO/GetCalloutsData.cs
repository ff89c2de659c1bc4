/*
 * Holds a timestamp and page size that Newtonsoft.Json serializes as last_updated_after and count.
 */
using Newtonsoft.Json;
using ValnoRo.Core.Settings;
namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class GetCalloutsData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long Timestamp;
        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;
        public GetCalloutsData(long timestamp)
        {
            Timestamp =timestamp;
        }
    }
}
