/*
 * Posts a timestamp-based request for changed materials through the private REST client and hands
 * its result to the caller untouched. The constructor stores the client, and the one method builds
 * the payload and names the module and command for that request.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Materials.API.Abstractions;
using ValnoRo.Core.Unit.Materials.DTO;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Materials.API.Services
{
    public class MaterialsApiService : IMaterialsApiService
    {
        /// <summary>
        /// Injected client through which this class sends its only request, a TryPostAsync.
        /// </summary>
        private readonly IPrivateRestApiService _privateRestApiService;

        public MaterialsApiService(
            IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }


        /// <summary>
        /// Posts the timestamp with module 311. The caller checks OperationSucceeded before reading
        /// Result.
        /// </summary>
        public Task<TryApiResult<GetMaterialsResponse>> GetUpdatedMaterials(long updatedTimestamp)
        {
            // The task is returned without being awaited, so the caller awaits it and handles the
            // wrapped outcome itself.
            return _privateRestApiService.TryPostAsync<GetUpdatedMaterialsData, GetMaterialsResponse>(
                data: new GetUpdatedMaterialsData(updatedTimestamp),
                module: 311.ToString(),
                command: MaterialsApiCommand.GetUpdatedMaterials.Name);
        }
    }
}
