/*
 * Declares one async callout sync method that returns a bool.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutSyncService
    {
        Task<bool> SyncCallouts();
    }
}
