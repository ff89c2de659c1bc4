/*
 * Asks the service-info v2 endpoint for the service categories changed after a given timestamp.
 * The timestamp is wrapped in a request object that also carries a page size.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.Services.API.Abstractions;
using ValnoRo.Core.Unit.Services.DTO;

namespace ValnoRo.Core.Unit.Services.API.Services
{
    public class ServiceCategoriesApiService : IServiceCategoriesApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public ServiceCategoriesApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        public Task<TryApiResult<GetServiceCategoriesResponse>>
            GetUpdatedServiceCategories(long timestamp)
        {
            // The timestamp is sent as last_updated_after and count starts at
            // AppSettings.DefaultPageSize. The result task is returned without awaiting or
            // inspecting it.
            return _privateRestApiService.TryPostAsync<GetUpdatedServiceCategoriesData, GetServiceCategoriesResponse>(
                new GetUpdatedServiceCategoriesData(timestamp), ServiceApiServiceName.SERVICE_INFO_V2.ToString(),
                ServiceCategoriesApiCommand.GetUpdatedServiceCategories.Name);
        }
    }
}
