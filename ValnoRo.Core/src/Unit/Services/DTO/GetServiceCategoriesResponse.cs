/*
 * Reply body for the category query, reading the JSON service_categories array into
 * ServiceCategories.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Services.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Services.DTO
{
    public class GetServiceCategoriesResponse
    {
        [JsonProperty(PropertyName = "service_categories")]
        public IEnumerable<ServiceCategory> ServiceCategories;
    }
}
