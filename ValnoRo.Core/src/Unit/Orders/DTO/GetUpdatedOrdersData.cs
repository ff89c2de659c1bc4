/*
 * Paged request for orders whose last update comes after Timestamp. Count starts at
 * AppSettings.DefaultPageSize unless it is changed after construction.
 */
using ValnoRo.Core.Settings;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class GetUpdatedOrdersData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long Timestamp;

        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;

        public GetUpdatedOrdersData(long timestamp)
        {
            Timestamp = timestamp;
        }
    }
}
