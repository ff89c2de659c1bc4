/*
 * Asks the server for material categories changed after a given timestamp. The call posts a
 * GetUpdatedMaterialCategoriesData body, whose page size comes from AppSettings.DefaultPageSize,
 * to module "314" with the command name from MaterialCategoriesApiCommand. It hands back the
 * TryApiResult wrapping a GetMaterialCategoriesResponse from the private REST service.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Materials.API.Abstractions;
using ValnoRo.Core.Unit.Materials.DTO;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Materials.API.Services
{
    public class MaterialCategoriesApiService : IMaterialCategoriesApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public MaterialCategoriesApiService(
            IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }


        public Task<TryApiResult<GetMaterialCategoriesResponse>> GetUpdatedMaterialCategories(long timestamp)
        {
            return _privateRestApiService.TryPostAsync<GetUpdatedMaterialCategoriesData, GetMaterialCategoriesResponse>(
                    data: new GetUpdatedMaterialCategoriesData(timestamp),
                    module: 314.ToString(),
                    command: MaterialCategoriesApiCommand.GetUpdatedMaterialCategories.Name);
        }
    }
}
