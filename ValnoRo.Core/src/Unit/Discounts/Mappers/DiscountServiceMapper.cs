/*
 * Builds DiscountServiceEntity link rows that join one discount to each service id in a list.
 */
using ValnoRo.Core.Unit.Discounts.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Discounts.Mappers
{
    public static class DiscountServiceMapper
    {
        #region Public methods

        public static DiscountServiceEntity ToEntity(this string serviceId, string discountId)
        {
            if (serviceId == null || discountId == null)
            {
                return null;
            }

            // Each row gets a fresh random GUID as Id, so mapping the same pair twice yields two
            // rows with different ids.
            return new DiscountServiceEntity
            {
                Id = Guid.NewGuid().ToString(),
                DiscountId = discountId,
                ServiceId = serviceId
            };
        }

        /// <summary>
        /// Null or empty input yields an empty list. Null service ids are skipped.
        /// </summary>
        public static List<DiscountServiceEntity> ToEntities(this IEnumerable<string> serviceIds, string discountId)
        {
            var entities = new List<DiscountServiceEntity>();

            if (serviceIds == null || !serviceIds.Any())
            {
                return entities;
            }

            // A null discountId makes every item map to null, so the result is then an empty list
            // even for a non-empty input.
            entities.AddRange(serviceIds.Select(x => x.ToEntity(discountId)).Where(x => x != null));

            return entities;
        }
        #endregion
    }
}
