/*
 * Request body asking for materials changed after LastUpdatedAfter, serialized as
 * last_updated_after and count; count starts at AppSettings.DefaultPageSize.
 */
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Materials.Models;

using Newtonsoft.Json;


namespace ValnoRo.Core.Unit.Materials.DTO
{
    public class GetUpdatedMaterialsData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long LastUpdatedAfter;

        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;

        public GetUpdatedMaterialsData(long lastUpdatedAfter)
        {
            LastUpdatedAfter = lastUpdatedAfter;
        }
    }
}
