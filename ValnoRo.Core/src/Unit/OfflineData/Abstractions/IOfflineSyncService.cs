/*
 * Runs one offline data sync and returns a bool outcome.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.OfflineData.Abstractions
{
    public interface IOfflineSyncService
    {
        Task<bool> SyncOfflineData();
    }
}
