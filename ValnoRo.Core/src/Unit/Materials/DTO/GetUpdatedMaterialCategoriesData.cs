/*
 * Request body asking for material categories changed after LastUpdatedAfter; it serializes as
 * last_updated_after and count, with count defaulting to AppSettings.DefaultPageSize.
 */
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Materials.Models;

using Newtonsoft.Json;


namespace ValnoRo.Core.Unit.Materials.DTO
{
    public class GetUpdatedMaterialCategoriesData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long LastUpdatedAfter;

        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;

        public GetUpdatedMaterialCategoriesData(long lastUpdatedAfter)
        {
            LastUpdatedAfter = lastUpdatedAfter;
        }
    }
}
