/*
 * Builds ServiceComponent link rows from component id strings for one service. Each row gets a
 * newly generated id, and blank component ids produce no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Mappers
{
    public static class ServiceComponentMapper
    {
        public static ServiceComponentEntity ToServiceComponentEntity(this string componentId, string serviceId)
        {
            // Only the component id is checked; a null or empty serviceId is still copied into the
            // row.
            if (string.IsNullOrEmpty(componentId))
            {
                return null;
            }

            return new ServiceComponentEntity
            {
                Id = Guid.NewGuid().ToString(),
                ComponentId = componentId,
                ServiceId = serviceId
            };
        }

        /// <summary>
        /// Null or empty ids give an empty list. Blank component ids are left out.
        /// </summary>
        public static List<ServiceComponentEntity> ToServiceComponentEntities(this IEnumerable<string> componentIds,
            string serviceId)
        {
            var entities = new List<ServiceComponentEntity>();
            
            if (componentIds == null || !componentIds.Any())
            {
                return entities;
            }
            
            // For component ids a, an empty string and b, this gives two rows, both pointing at
            // serviceId.
            entities.AddRange(componentIds.Select(x => x.ToServiceComponentEntity(serviceId)).Where(x => x != null));
            
            return entities;
        }
    }
}
