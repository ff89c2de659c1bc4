/*
 * Builds link entities that tie a material id to a department, a service and a department service
 * info record. ToEntities maps each material id through ToEntity and drops the nulls. Each entity
 * gets a fresh GUID string as its Id, so mapping the same material twice gives two entities with
 * different Ids.
 */
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Services.Mappers
{
    public static class MaterialDepartmentServiceMapper
    {
        public static MaterialDepartmentServiceEntity ToEntity(this string materialId, string departmentId, string serviceId, string departmentServiceInfoId)
        {
            // Only the material id and the department id are checked. The service id and the info
            // id pass through as given, even when they are null or empty.
            if (string.IsNullOrEmpty(departmentId) || string.IsNullOrEmpty(materialId))
            {
                return null;
            }

            return new MaterialDepartmentServiceEntity
            {
                Id = Guid.NewGuid().ToString(),
                MaterialId = materialId,
                DepartmentId = departmentId,
                ServiceId = serviceId,
                DepartmentServiceInfoId = departmentServiceInfoId
            };
        }

        public static List<MaterialDepartmentServiceEntity> ToEntities(this IEnumerable<string> materialIds, string departmentId, string serviceId, string departmentServiceInfoId)
        {
            var items = new List<MaterialDepartmentServiceEntity>();
            if (materialIds is null || !materialIds.Any())
            {
                return items;
            }

            // For ids ["m1", "", "m2"], the empty id maps to null and is filtered out, which
            // leaves two entities.
            items.AddRange(materialIds.Select(x => x.ToEntity(departmentId, serviceId, departmentServiceInfoId)).Where(x => x != null));

            return items;
        }
    }
}
