/*
 * Turns deserialized MaterialCategory models into MaterialCategoryEntity rows for SQLite. ToEntity
 * copies all five fields one to one and maps null to null. ToEntities applies it to each item,
 * drops the nulls, and returns a new empty list rather than null when the input is null or empty.
 */
using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.Materials.Models;

using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Materials.Mappers
{
    public static class MaterialCategoryMapper
    {
        public static MaterialCategoryEntity ToEntity(this MaterialCategory materialCategory)
        {
            if (materialCategory == null)
            {
                return null;
            }


            return new MaterialCategoryEntity
            {
                Id = materialCategory.Id,
                Name = materialCategory.Name,
                Type = materialCategory.Type,
                LastUpdated = materialCategory.LastUpdated,
                CanEdit = materialCategory.CanEdit
            };
        }

        public static List<MaterialCategoryEntity> ToEntities(this IEnumerable<MaterialCategory> materialCategories)
        {
            var entities = new List<MaterialCategoryEntity>();
            if (materialCategories == null || !materialCategories.Any())
            {
                return entities;
            }

            // A null element maps to null and is filtered out, so three inputs with one null give
            // two entities.
            entities.AddRange(
                materialCategories
                    .Select(x => x.ToEntity())
                    .Where(x => x != null));

            return entities;
        }
    }
}
