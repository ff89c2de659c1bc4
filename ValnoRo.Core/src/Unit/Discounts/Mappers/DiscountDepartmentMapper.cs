/*
 * Builds link entities tying one discount to each of its departments, each with a fresh GUID
 * string as its Id.
 */
using ValnoRo.Core.Unit.Discounts.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Discounts.Mappers
{
    public static class DiscountDepartmentMapper
    {
        #region Public methods

        /// <summary>
        /// Returns null if either id is null; because a new GUID is made per call, mapping the same
        /// pair twice gives two rows with different Ids.
        /// </summary>
        public static DiscountDepartmentEntity ToDiscountDepartmentEntity(this string departmentId, string discountId)
        {
            if (departmentId == null || discountId == null)
            {
                return null;
            }

            return new DiscountDepartmentEntity
            {
                Id = Guid.NewGuid().ToString(),
                DiscountId = discountId,
                DepartmentId = departmentId
            };
        }

        public static List<DiscountDepartmentEntity> ToDiscountDepartmentEntities(this IEnumerable<string> departmentIds, string discountId)
        {
            var entities = new List<DiscountDepartmentEntity>();

            if (departmentIds == null || !departmentIds.Any())
            {
                return entities;
            }

            // Null department ids map to null and are filtered out, so ["d1", null] yields one
            // link, and a null discountId yields an empty list.
            entities.AddRange(departmentIds.Select(x => x.ToDiscountDepartmentEntity(discountId)).Where(x => x != null));

            return entities;
        }
        #endregion
    }
}
