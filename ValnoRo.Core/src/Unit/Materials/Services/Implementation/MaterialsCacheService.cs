/*
 * Reads materials from the local database, mostly through raw SQL run by the QueryWrapper and
 * mapped to view types, with the repository used for whole-entity reads. The paged queries end
 * with LIMIT ? OFFSET ?, so callers pass the page size and then the offset as the final arguments.
 * The IN-list and search queries contain a {0} slot that is filled with generated placeholders or
 * conditions before execution, while the values themselves are passed as parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Materials.DbViews;
using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;

namespace ValnoRo.Core.Unit.Materials.Services.Implementation
{
    internal class MaterialsCacheService : IMaterialsCacheService
    {
        private readonly IDataContextService _dataContextService;

        public MaterialsCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }

        /// <summary>
        /// Lists only active materials, sorted by name with the UTF8CI collation. The LEFT JOIN
        /// keeps materials whose category row is missing, leaving Category and MaterialCategoryId
        /// null.
        /// </summary>
        private readonly string materialsQuery = @"SELECT 
                material.Id as Id, 
                material.Name as Name,
                material.Description as Description,
                material.Color as Color,
                material.Code as Code,
                category.Name as Category,
                material.IsActive as IsActive,
                category.Id as MaterialCategoryId
            FROM (SELECT * FROM Materials ORDER BY Name collate UTF8CI) material
            LEFT JOIN MaterialCategories category ON (category.Id = material.CategoryId)
			WHERE material.IsActive = 1
            LIMIT ? OFFSET ?";

        /// <summary>
        /// Unlike the list query, this one has no IsActive filter, so an inactive material is still
        /// found by its id.
        /// </summary>
        private readonly string materialQuery = @"SELECT 
                material.Id as Id, 
                material.Name as Name,
                material.Description as Description,
                material.Code as Code,
                material.Color as Color,
                category.Name as Category,
                material.IsActive as IsActive,
                category.Id as MaterialCategoryId
            FROM (SELECT * FROM Materials ORDER BY Name collate UTF8CI) material
            LEFT JOIN MaterialCategories category ON (category.Id = material.CategoryId)
            WHERE material.Id = ?";

        /// <summary>
        /// {0} receives the condition built in SearchMaterials. There is no fixed IsActive filter
        /// here, so inactive rows appear unless the caller passes isActive.
        /// </summary>
        private readonly string searchMaterialsQuery = @"SELECT 
                material.Id as Id, 
                material.Name as Name,
                material.Description as Description,
                material.Code as Code,
                material.Color as Color,
                category.Name as Category,
                material.IsActive as IsActive,
                category.Id as MaterialCategoryId
            FROM (SELECT * FROM (SELECT * FROM Materials where {0}) ORDER BY Name collate UTF8CI) material
            LEFT JOIN MaterialCategories category ON (category.Id = material.CategoryId)
            LIMIT ? OFFSET ?";

        /// <summary>
        /// {0} receives one ? per service id. The WHERE on the joined column drops materials that
        /// have no MaterialDepartmentService row. DISTINCT only collapses identical rows, so a
        /// material linked to two of the requested services yields one row per service.
        /// </summary>
        private readonly string
            MaterialsForSavedOrderQuery = @"SELECT Distinct
                material.Id as Id,
                material.Name as Name,
                material.Description as Description,
                material.Code as Code,
                material.Color as Color,
                material.IsActive as IsActive,
                materialdepartment.ServiceId as ServiceId
              FROM (SELECT * FROM Materials ORDER BY Name) material
              LEFT JOIN MaterialDepartmentService materialdepartment ON (materialdepartment.MaterialId = material.Id)
              WHERE materialdepartment.ServiceId IN ({0})
             ";

        private readonly string
            OrderMaterialsQuery = @"SELECT
                material.Id as Id,
                material.Name as Name,
                material.Description as Description,
                material.Code as Code,
                material.Color as Color,
                material.IsActive as IsActive
            FROM Materials material
            WHERE material.Id IN ({0})";

        public Task<List<MaterialView>> GetMaterials(int limit, int offset)
        {
            // limit fills the first ? and offset fills the second.
            return _dataContextService.QueryWrapper.QueryAsync<MaterialView>(materialsQuery, limit, offset);
        }

        public Task<List<MaterialEntity>> GetAllMaterials()
        {
            return _dataContextService.MaterialsRepository.GetAll();
        }

        public Task<MaterialEntity> GetMaterial(string materialId)
        {
            return _dataContextService.MaterialsRepository.Get(x => x.Id == materialId);
        }
        
        public async Task<MaterialView> GetMaterialView(string materialId)
        {
            return (await _dataContextService.QueryWrapper.QueryAsync<MaterialView>(materialQuery, materialId))
                .FirstOrDefault();
        }

        public Task<List<ServiceMaterialView>> GetMaterialsForSavedOrder(List<string> serviceIds)
        {
            // Example: three ids give "?,?,?" and an args array holding the three ids in the same
            // order.
            string placeholders = string.Join(",", serviceIds.Select(x => "?"));
            var args = serviceIds.Cast<object>().ToArray();

            return _dataContextService.QueryWrapper.QueryAsync<ServiceMaterialView>(
                string.Format(MaterialsForSavedOrderQuery, placeholders), args);
        }

        public Task<List<MaterialView>> SearchMaterials(string query, int count, int offset,
            string materialCategoryId = null, bool? isActive = null)
        {
            if (query == null)
                query = string.Empty;
            // Each space-separated word becomes its own case-insensitive LIKE term, and a name
            // that matches any word qualifies. Example: "red oak" gives (UPPER(Name) LIKE ? OR
            // UPPER(Name) LIKE ?) with args %RED% and %OAK%. A null or empty query, or a double
            // space, yields a %% term that matches every non-null name.
            var queryParts = query.Split(' ');
            var parts = string.Join(" OR ", queryParts.Select(queryPart => "UPPER(Name) LIKE ?"));
            parts = "(" + parts + ")";
            var args = queryParts.Select(queryPart => (object)("%" + queryPart.ToUpper() + "%")).ToList();

            // Added after the word terms so that its argument follows theirs in args, matching the
            // placeholder order.
            if (!string.IsNullOrEmpty(materialCategoryId))
            {
                parts = parts + " AND CategoryId = ?";
                args.Add(materialCategoryId);
            }

            // The flag is written into the SQL as a literal 1 or 0 rather than a parameter, so it
            // adds no entry to args.
            if (isActive != null)
                parts += $" AND IsActive = {(isActive.Value ? 1 : 0)}";

            // count and offset go last because LIMIT ? OFFSET ? are the final placeholders in the
            // formatted query.
            args.Add(count);
            args.Add(offset);

            return _dataContextService.QueryWrapper.QueryAsync<MaterialView>(
                string.Format(searchMaterialsQuery, parts), args.ToArray());
        }
    }
}
