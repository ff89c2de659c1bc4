using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for syncing the device's data with the server.
    /// </summary>
    public interface ISynchronizeService
    {
        Task SynchronizeDevice();
    }
}
