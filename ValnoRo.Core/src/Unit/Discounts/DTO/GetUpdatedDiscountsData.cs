using ValnoRo.Core.Settings;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Discounts.DTO
{
    /// <summary>
    /// Request body for one page of discount changes after a timestamp.
    /// </summary>
    public class GetUpdatedDiscountsData
    {
        [JsonProperty(PropertyName = "last_updated_after")]
        public long LastUpdatedAfter;

        /// <summary>
        /// Must stay equal to AppSettings.DefaultPageSize, which the sync uses to tell a full page
        /// from the last one.
        /// </summary>
        [JsonProperty(PropertyName = "count")]
        public int PageSize = AppSettings.DefaultPageSize;

        public GetUpdatedDiscountsData(long lastUpdatedAfter)
        {
            LastUpdatedAfter = lastUpdatedAfter;
        }
    }
}
