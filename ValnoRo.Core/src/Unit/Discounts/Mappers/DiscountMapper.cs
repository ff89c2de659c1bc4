/*
 * Extension methods that turn server Discount models into DiscountEntity rows for the local
 * Discounts table, copying nine fields by name.
 */
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Discounts.Models;
using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Discounts.Mappers
{
    public static class DiscountMapper
    {
        #region Public methods

        /// <summary>
        /// A null discount maps to null. LastUpdated is copied so the stored cursor follows the
        /// server.
        /// </summary>
        public static DiscountEntity ToEntity(this Discount discount)
        {
            if (discount == null)
            {
                return null;
            }

            return new DiscountEntity
            {
                Id = discount.Id,
                Name = discount.Name,
                Type = discount.Type,
                Value = discount.Value,
                DateStart = discount.DateStart,
                DateEnd = discount.DateEnd,
                IsActive = discount.IsActive,
                Comment = discount.Comment,
                LastUpdated = discount.LastUpdated
            };
        }

        public static List<DiscountEntity> ToEntities(this IEnumerable<Discount> discounts)
        {
            var entities = new List<DiscountEntity>();

            // Null or empty input returns the new empty list, never null, so callers can use the
            // result without a check.
            if (discounts == null || !discounts.Any())
            {
                return entities;
            }

            // Null items map to null and are dropped, so an input of [a, null, b] yields two
            // entities.
            entities.AddRange(discounts.Select(x => x.ToEntity()).Where(x => x != null));

            return entities;
        }
        #endregion
    }
}
