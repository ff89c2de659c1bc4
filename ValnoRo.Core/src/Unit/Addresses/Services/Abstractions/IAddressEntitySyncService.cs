/*
 * Declares async batch operations on address entities: delete by a list of string ids, and
 * insert-or-update returning a list of entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Addresses.Entities;

namespace ValnoRo.Core.Unit.Addresses.Services.Abstractions
{
    public interface IAddressEntitySyncService
    {
        Task Delete(List<string> addressIds);
        Task<List<AddressEntity>> InsertOrUpdate(List<AddressEntity> addressEntities);
    }
}
