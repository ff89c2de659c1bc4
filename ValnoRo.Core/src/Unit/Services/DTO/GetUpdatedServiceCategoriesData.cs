/*
 * Request body for the category change query. It sends the constructor's timestamp as
 * last_updated_after and a count that starts at AppSettings.DefaultPageSize unless reassigned.
 */
using ValnoRo.Core.Settings;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Services.DTO
{
    public class GetUpdatedServiceCategoriesData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long LastUpdatedAfter;
        
        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;

        public GetUpdatedServiceCategoriesData(long lastUpdatedAfter)
        {
            LastUpdatedAfter = lastUpdatedAfter;
        }
    }
}
