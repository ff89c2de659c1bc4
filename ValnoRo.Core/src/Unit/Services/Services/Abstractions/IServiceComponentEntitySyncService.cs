/*
 * Deletes service component entities by service ids, and inserts or updates a list of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServiceComponentEntitySyncService
    {
        Task Delete(List<string> serviceIds);
        Task<List<ServiceComponentEntity>> InsertOrUpdate(List<ServiceComponentEntity> serviceComponentEntities);
    }
}
