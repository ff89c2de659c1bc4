/*
 * Fetches services, and department service info, that were updated since a long timestamp.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Services.DTO;

namespace ValnoRo.Core.Unit.Services.API.Abstractions
{
    public interface IServicesApiService
    {
        Task<TryApiResult<GetServicesResponse>> GetUpdatedServices(long timestamp);
        Task<TryApiResult<GetUpdatedDepartmentServiceInfoResponse>> GetUpdatedDepartmentServiceInfo(long timestamp);
    }
}
