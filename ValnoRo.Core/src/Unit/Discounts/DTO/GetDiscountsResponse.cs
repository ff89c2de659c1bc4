using System.Collections.Generic;
using ValnoRo.Core.Unit.Discounts.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Discounts.DTO
{
    /// <summary>
    /// Server reply listing changed discounts.
    /// </summary>
    public class GetDiscountsResponse
    {
        [JsonProperty(PropertyName = "discounts")]
        public IEnumerable<Discount> Discounts;
    }
}
