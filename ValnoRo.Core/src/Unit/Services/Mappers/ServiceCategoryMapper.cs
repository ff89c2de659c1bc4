/*
 * Converts service category models into SQLite entities by copying each field directly, with no
 * defaults or conversions.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Models;

namespace ValnoRo.Core.Unit.Services.Mappers
{
    public static class ServiceCategoryMapper
    {
        public static ServiceCategoryEntity ToEntity(this ServiceCategory serviceCategory)
        {
            if (serviceCategory == null)
            {
                // A null model maps to null instead of throwing, and ToEntities relies on this to
                // skip it.
                return null;
            }
            
            return new ServiceCategoryEntity
            {
                Id = serviceCategory.Id,
                Name = serviceCategory.Name,
                Type = serviceCategory.Type,
                CanEdit = serviceCategory.CanEdit,
                LastUpdated = serviceCategory.LastUpdated
            };
        }

        /// <summary>
        /// Null or empty input gives a new empty list, never null. Null items map to null and are
        /// filtered out, so three items with one null give two entities.
        /// </summary>
        public static List<ServiceCategoryEntity> ToEntities(this IEnumerable<ServiceCategory> serviceCategories)
        {
            var entities = new List<ServiceCategoryEntity>();
            
            if (serviceCategories == null || !serviceCategories.Any())
            {
                return entities;
            }
            
            entities.AddRange(serviceCategories.Select(x => x.ToEntity()).Where(x => x != null));
            
            return entities;
        }
    }
}
