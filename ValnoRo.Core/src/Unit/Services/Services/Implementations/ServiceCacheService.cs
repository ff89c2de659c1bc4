/*
 * Reads priced service lists for the current profile's department by running raw SQL through the
 * query wrapper into ServiceView rows. The department and callout category come from the profile
 * at call time.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Services.DbViews;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Implementations
{
    class ServiceCacheService : IServiceCacheService
    {
        private readonly IDataContextService _dataContextService;
        private readonly IProfileService _profileService;

        /// <summary>
        /// The WHERE filter on columns of both left-joined tables drops services lacking a callout
        /// link or a price row for the department, and GROUP BY then returns one row per service.
        /// Parameters bind in order: callout id, then department id.
        /// </summary>
        private readonly string GetCalloutServicesQuery = @"select 
							service.Id as Id,
							service.Name as Name,
							service.Code as Code,
							departmentServiceInfo.Price as Price
							from Services service
							left join CalloutServices calloutService on (calloutService.ServiceId = service.Id)
							left join DepartmentServiceInfo departmentServiceInfo on (departmentServiceInfo.ServiceId = service.Id)
							where calloutService.CalloutId = ? AND departmentServiceInfo.DepartmentId = ?
                            group by calloutservice.ServiceId";

        /// <summary>
        /// Uses the same pricing join without callouts. Services are picked by category, and the
        /// placeholders bind as category id, then department id.
        /// </summary>
        private readonly string GetServicesForCalloutQuery = @"select 
							service.Id as Id,
							service.Name as Name,
							service.Code as Code,
							departmentServiceInfo.Price as Price
							from Services service
							left join DepartmentServiceInfo departmentServiceInfo on (departmentServiceInfo.ServiceId = service.Id)
							where service.CategoryId = ? AND departmentServiceInfo.DepartmentId = ?
                            group by service.Id";

        public ServiceCacheService(IDataContextService dataContextService, IProfileService profileService)
        {
            _dataContextService = dataContextService;
            _profileService = profileService;
        }

        public async Task<List<ServiceView>> GetCalloutServices(string calloutId)
        {
            // Profile is read on every call, so a changed department applies to the next query.
            return await _dataContextService.QueryWrapper.QueryAsync<ServiceView>(GetCalloutServicesQuery, new object[] { calloutId, _profileService.Profile.DepartmentId });
        }

        public async Task<List<ServiceView>> GetServicesForCallout()
        {
            return await _dataContextService.QueryWrapper.QueryAsync<ServiceView>(GetServicesForCalloutQuery, new object[] { _profileService.Profile.CalloutServicesCategoryId, _profileService.Profile.DepartmentId });
        }
    }
}
