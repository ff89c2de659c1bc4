/*
 * Declares async batch writes for callout entities: delete by a list of string ids, and two
 * insert-or-update variants that return entity lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.Entities;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutEntitySyncService
    {
        Task Delete(List<string> calloutIds);

        Task<List<CalloutEntity>> InsertOrUpdate(List<CalloutEntity> calloutEntities);
        Task<List<CalloutEntity>> InsertOrUpdateWithoutTime(List<CalloutEntity> calloutEntities);
    }
}
