/*
 * Client for two change queries on the same service-info endpoint: updated services and updated
 * per-department service info. Both post a GetUpdatedServicesData body built from the timestamp.
 * They differ only in the command name and the response type they expect.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.Services.API.Abstractions;
using ValnoRo.Core.Unit.Services.DTO;

namespace ValnoRo.Core.Unit.Services.API.Services
{
    public class ServicesApiService : IServicesApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public ServicesApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        public Task<TryApiResult<GetServicesResponse>> GetUpdatedServices(long timestamp)
        {
            return _privateRestApiService.TryPostAsync<GetUpdatedServicesData, GetServicesResponse>(
                new GetUpdatedServicesData(timestamp), ServiceApiServiceName.SERVICE_SERVICE_INFO.ToString(),
                ServicesApiCommand.GetUpdatedServices.Name);
        }
        
        public Task<TryApiResult<GetUpdatedDepartmentServiceInfoResponse>> GetUpdatedDepartmentServiceInfo(long timestamp)
        {
            // GetUpdatedServicesData is reused as the body, so this query sends the same
            // last_updated_after and count fields as GetUpdatedServices.
            return _privateRestApiService.TryPostAsync<GetUpdatedServicesData, GetUpdatedDepartmentServiceInfoResponse>(
                new GetUpdatedServicesData(timestamp), ServiceApiServiceName.SERVICE_SERVICE_INFO.ToString(),
                ServicesApiCommand.GetUpdateDepartmentServicesInfo.Name);
        }
    }
}
