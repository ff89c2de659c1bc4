/*
 * Builds pages of services that the current profile's department can order, each paired with the
 * material ids linked to that service in the same department. Both list methods first run a
 * service query, then a second material query whose IN list gets one "?" per returned service id,
 * and match materials to services in memory by ServiceId. The department id is read from the
 * profile service's Profile on every call, so a profile has to be loaded before any method here
 * runs. A third method answers whether discount is allowed for one service in the department.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.DbViews;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    internal class DepartmentServiceInfoCacheService : IDepartmentServiceInfoCacheService
    {
        private readonly IDataContextService _dataContextService;
        private readonly IProfileService _profileService;
        /// <summary>
        /// The {0} slot is filled with a comma-joined "?" list, and the parameters are built as the
        /// department id first, then the service ids in the same order as the placeholders.
        /// </summary>
        private readonly string DepartmentServicesMaterialsQuery =
            @"SELECT
		        materialDepartments.MaterialId as MaterialId,
                materialDepartments.ServiceId as ServiceId
	        
				FROM MaterialDepartmentService materialDepartments
	        WHERE materialDepartments.DepartmentId = ? AND materialDepartments.ServiceId IN ({0})";

        /// <summary>
        /// The three "?" take, in order, the department id, the limit and the offset. Only services
        /// whose category has Type 0 are returned, sorted by code so that LIMIT/OFFSET pages follow
        /// code order.
        /// </summary>
        private readonly string DepartmentOrderServicesQuery =
          @"SELECT
                departmentserviceinfo.Id as Id,
                departmentserviceinfo.ServiceId as ServiceId,
                departmentserviceinfo.Price as Price,
                departmentserviceinfo.WorkingDays as WorkingDays,
                service.Code as Code,
                service.Name as Name,
                service.Remark as Remark,
                service.Questions as Questions,
                service.IsDiscountAllowed as IsDiscountAllowed,
                service.Plu as Plu
            FROM DepartmentServiceInfo departmentserviceinfo
            LEFT JOIN Services service ON (departmentserviceinfo.ServiceId = service.Id)
			LEFT JOIN ServiceCategories servicecategory ON (servicecategory.Id = service.CategoryId)
            WHERE departmentserviceinfo.DepartmentId = ? AND servicecategory.Type = 0
            ORDER BY service.Code LIMIT ? OFFSET ?";

        /// <summary>
        /// This query has no LIMIT or OFFSET and no text filter, so it returns every matching
        /// service for the department; the search filters and pages its rows afterwards.
        /// </summary>
        private readonly string SearchDepartmentOrderServicesQuery =
          @"SELECT
                departmentserviceinfo.Id as Id,
                departmentserviceinfo.ServiceId as ServiceId,
                departmentserviceinfo.Price as Price,
                departmentserviceinfo.WorkingDays as WorkingDays,
                service.Code as Code,
                service.Name as Name,
                service.Remark as Remark,
                service.Questions as Questions,
                service.IsDiscountAllowed as IsDiscountAllowed,
                service.Plu as Plu
            FROM DepartmentServiceInfo departmentserviceinfo
            LEFT JOIN Services service ON (departmentserviceinfo.ServiceId = service.Id)
			LEFT JOIN ServiceCategories servicecategory ON (servicecategory.Id = service.CategoryId)
            WHERE departmentserviceinfo.DepartmentId = ? AND servicecategory.Type = 0 
            ORDER BY service.Code";

        public DepartmentServiceInfoCacheService(IDataContextService dataContextService,
            IProfileService profileService)
        {
            _dataContextService = dataContextService;
            _profileService = profileService;
        }

        /// <summary>
        /// The limit and offset go straight into SQL, so paging happens in the database here,
        /// unlike in the search method.
        /// </summary>
        public async Task<List<DepartmentOrderServiceMaterialView>> GetAvailableServicesForDepartmentOrder(int limit, int offset)
        {
            var departmentOrderServicesTask = _dataContextService.QueryWrapper.QueryAsync<DepartmentOrderServiceView>(DepartmentOrderServicesQuery,
                new object[3]
                {
                        _profileService.Profile.DepartmentId,
                        limit,
                        offset
                });

            var departmentOrderServices = await departmentOrderServicesTask;

            // Each service row becomes a view whose MaterialIds stays unset until the loop below
            // fills it.
            var departmentOrderServiceViews =
                departmentOrderServices.Select(x => new DepartmentOrderServiceMaterialView() { Service = x }).ToList();

            var serviceIds = departmentOrderServiceViews.Select(x => x.Service.ServiceId).ToList();
            // For example, service ids A, B and C give "?,?,?", and the parameter array becomes
            // [departmentId, A, B, C].
            var placeholders = string.Join(",", serviceIds.Select(x => "?"));

            var orderMaterialsTask = _dataContextService.QueryWrapper.QueryAsync<OrderMaterialView>(
               string.Format(DepartmentServicesMaterialsQuery, placeholders),
               new object[1]
               {
                        _profileService.Profile.DepartmentId
               }.Concat(serviceIds).ToArray());

            var materials = await orderMaterialsTask;


            // Each view keeps only the material rows with its own ServiceId; a service with no
            // linked material gets an empty list, not null.
            foreach (var view in departmentOrderServiceViews)
                view.MaterialIds = materials.Where(x => x.ServiceId == view.Service.ServiceId).Select(x => x.MaterialId).ToList();

            return departmentOrderServiceViews;
        }

        /// <summary>
        /// The SQL call only receives the department id; the rows whose code or name hold the
        /// query text, ignoring case, are then paged by limit and offset.
        /// </summary>
        public async Task<List<DepartmentOrderServiceMaterialView>> SearchAvailableServicesForDepartmentOrder(string query, int limit, int offset)
        {
            // A null query is treated as empty, and since every string contains the empty string,
            // all rows then pass the filter.
            if(query == null)
                query = string.Empty;

            var departmentOrderServicesTask = _dataContextService.QueryWrapper.QueryAsync<DepartmentOrderServiceView>(
                string.Format(SearchDepartmentOrderServicesQuery),
                new object[1]
                {
                        _profileService.Profile.DepartmentId
                });

            // The match compares upper-cased code and name against the upper-cased query, so "ab"
            // matches the code "XAB1". Skip runs before Take: offset 20 with limit 10 yields
            // matches 21 to 30.
            var departmentOrderServices = (await departmentOrderServicesTask)
                .Where(x => x.Code.ToUpper().Contains(query.ToUpper()) || x.Name.ToUpper().Contains(query.ToUpper()))
                .Skip(offset).Take(limit);

            var departmentOrderServiceViews =
                departmentOrderServices.Select(x => new DepartmentOrderServiceMaterialView() { Service = x }).ToList();

            var serviceIds = departmentOrderServiceViews.Select(x => x.Service.ServiceId).ToList();
            var placeholders = string.Join(",", serviceIds.Select(x => "?"));

            var orderMaterialsTask = _dataContextService.QueryWrapper.QueryAsync<OrderMaterialView>(
               string.Format(DepartmentServicesMaterialsQuery, placeholders),
               new object[1]
               {
                        _profileService.Profile.DepartmentId
               }.Concat(serviceIds).ToArray());

            var materials = await orderMaterialsTask;


            foreach (var view in departmentOrderServiceViews)
                view.MaterialIds = materials.Where(x => x.ServiceId == view.Service.ServiceId).Select(x => x.MaterialId).ToList();

            return departmentOrderServiceViews;
        }

        /// <summary>
        /// The repository looks up the entry for this department and the given service id through
        /// the predicate.
        /// </summary>
        public async Task<bool> IsDiscountAllowedForDepartmentService(string serviceId)
        {
            var departmentServiceInfo = await _dataContextService.DepartmentServiceInfoRepository.Get((DepartmentServiceInfoEntity x) => 
                x.DepartmentId == _profileService.Profile.DepartmentId && 
                x.ServiceId == serviceId);

            // A missing entry gives null, and the "== true" comparison turns that into false, so
            // only an existing entry with the flag set returns true.
            return departmentServiceInfo?.IsDiscountAllowedForDepartment == true;
        }
    }
}
