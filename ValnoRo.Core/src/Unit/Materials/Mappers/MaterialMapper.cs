/*
 * Turns deserialized Material models into MaterialEntity rows for SQLite. ToEntity copies all nine
 * fields one to one, including the server's updated stamp into LastUpdated, and maps null to null.
 * ToEntities maps each item, drops the nulls, and returns a new empty list for null or empty
 * input.
 */
using System.Collections.Generic;
using System.Linq;

using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.Materials.Models;

namespace ValnoRo.Core.Unit.Materials.Mappers
{
    public static class MaterialMapper
    {
        public static MaterialEntity ToEntity(this Material material)
        {
            if (material == null)
            {
                return null;
            }

            return new MaterialEntity
            {
                Id = material.Id,
                LastUpdated = material.LastUpdated,
                Name = material.Name,
                CategoryId = material.CategoryId,
                Color = material.Color,
                ExtId = material.ExtId,
                Code = material.Code,
                Description = material.Description,
                IsActive = material.IsActive
            };
        }

        public static List<MaterialEntity> ToEntities(this IEnumerable<Material> materials)
        {
            var entities = new List<MaterialEntity>();
            if(materials == null || !materials.Any())
            {
                return entities;
            }

            // Null elements are skipped, so an input of a, null, b gives two entities.
            entities.AddRange(
                materials
                    .Select(x => x.ToEntity())
                    .Where(x => x != null));

            return entities;
        }
    }
}
