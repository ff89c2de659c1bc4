/*
 * Converts department service info models into storage entities, either one at a time or as a
 * list. ToEntities runs each item through ToEntity and drops the nulls it returns. A null or empty
 * input therefore gives an empty list, never null.
 */
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Models;
using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Services.Mappers
{
    public static class DepartmentServiceInfoMapper
    {
        public static DepartmentServiceInfoEntity ToEntity(this DepartmentServiceInfo departmentServiceInfo)
        {
            if (departmentServiceInfo is null)
            {
                return null;
            }

            // Only the fields listed here reach the entity. The model's MaterialIds and IsDeleted
            // are not carried over.
            return new DepartmentServiceInfoEntity
            {
                Id = departmentServiceInfo.Id,
                ServiceId = departmentServiceInfo.ServiceId,
                DepartmentId = departmentServiceInfo.DepartmentId,
                Price = departmentServiceInfo.Price,
                WorkingDays = departmentServiceInfo.WorkingDays,
                Updated = departmentServiceInfo.Updated,
                IsDiscountAllowedForDepartment = departmentServiceInfo.IsDiscountAllowedForDepartment
            };
        }

        public static List<DepartmentServiceInfoEntity> ToEntities(this IEnumerable<DepartmentServiceInfo> departmentServiceInfo)
        {
            var items = new List<DepartmentServiceInfoEntity>();
            if (departmentServiceInfo is null || !departmentServiceInfo.Any())
            {
                return items;
            }

            // A null element maps to null and is filtered out. For input [a, null, b] the result
            // holds two entities.
            items.AddRange(departmentServiceInfo.Select(x => x.ToEntity()).Where(x => x != null));

            return items;
        }
    }
}
