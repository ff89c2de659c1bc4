/*
 * Runs one services sync and returns a bool outcome.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServicesSyncService
    {
        Task<bool> SyncServices();
    }
}
