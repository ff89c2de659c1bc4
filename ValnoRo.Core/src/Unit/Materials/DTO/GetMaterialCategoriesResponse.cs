/*
 * Deserialization target whose "material_categories" JSON array becomes a sequence of
 * MaterialCategory models.
 */
using ValnoRo.Core.Unit.Materials.Models;

using Newtonsoft.Json;

using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Materials.DTO
{
    public class GetMaterialCategoriesResponse
    {
        [JsonProperty(PropertyName = "material_categories")]
        public IEnumerable<MaterialCategory> MaterialCategories;
    }
}
