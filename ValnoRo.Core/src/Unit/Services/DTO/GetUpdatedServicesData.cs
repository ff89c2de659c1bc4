/*
 * Request body for both service change queries. It sends the constructor's timestamp as
 * last_updated_after and, by default, AppSettings.DefaultPageSize as count.
 */
using ValnoRo.Core.Settings;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Services.DTO
{
    public class GetUpdatedServicesData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long LastUpdatedAfter;
        
        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;

        public GetUpdatedServicesData(long lastUpdatedAfter)
        {
            LastUpdatedAfter = lastUpdatedAfter;
        }
    }
}
