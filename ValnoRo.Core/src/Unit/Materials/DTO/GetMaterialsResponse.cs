/*
 * Deserialization target whose "materials" JSON array becomes a sequence of Material models.
 */
using ValnoRo.Core.Unit.Materials.Models;

using Newtonsoft.Json;

using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Materials.DTO
{
    public class GetMaterialsResponse
    {
        [JsonProperty(PropertyName = "materials")]
        public IEnumerable<Material> Materials;
    }
}
