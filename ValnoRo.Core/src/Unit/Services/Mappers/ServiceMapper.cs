/*
 * Converts ShortService models from the services reply into ServiceEntity rows for the Services
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Models;

namespace ValnoRo.Core.Unit.Services.Mappers
{
    public static class ServiceMapper
    {
        public static ServiceEntity ToEntity(this ShortService service)
        {
            if (service == null)
            {
                return null;
            }
            
            // Every mapped field is copied one to one, with no defaults, conversions or
            // validation.
            return new ServiceEntity
            {
                Id = service.Id,
                Code = service.Code,
                Name = service.Name,
                Remark = service.Remark,
                Questions = service.Questions,
                IsDiscountAllowed = service.IsDiscountAllowed,
                ExtId = service.ExtId,
                DefaultPrice = service.DefaultPrice,
                CategoryId = service.CategoryId,
                IsActive = service.IsActive,
                LastUpdated = service.LastUpdated,
                Plu = service.Plu
            };
        }

        /// <summary>
        /// Null or empty input gives an empty list rather than null. Null services are dropped, so
        /// two services and a null give two entities.
        /// </summary>
        public static List<ServiceEntity> ToEntities(this IEnumerable<ShortService> services)
        {
            var entities = new List<ServiceEntity>();
            
            if (services == null || !services.Any())
            {
                return entities;
            }
            
            entities.AddRange(services.Select(x => x.ToEntity()).Where(x => x != null));
            
            return entities;
        }
    }
}
