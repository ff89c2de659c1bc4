/*
 * Runs one department service info sync and returns a bool.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IDepartmentServiceInfoSyncService
    {
        Task<bool> SyncDepartmentServiceInfo();
    }
}
