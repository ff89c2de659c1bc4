/*
 * Declares async batch writes for callout order entities: delete by a list of string ids, and
 * insert-or-update returning an entity list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.Entities;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutOrderEntitySyncService
    {
        Task Delete(List<string> calloutIds);

        Task<List<CalloutOrderEntity>> InsertOrUpdate(List<CalloutOrderEntity> calloutOrderEntities);
    }
}
