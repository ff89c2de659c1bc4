/*
 * Deletes service entities by id and inserts or updates them; a second variant is named
 * WithoutTime.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServicesEntitySyncService
    {
        Task Delete(List<string> serviceIds);
        Task<List<ServiceEntity>> InsertOrUpdate(List<ServiceEntity> serviceEntities);
        Task<List<ServiceEntity>> InsertOrUpdateWithoutTime(List<ServiceEntity> serviceEntities);
    }
}
