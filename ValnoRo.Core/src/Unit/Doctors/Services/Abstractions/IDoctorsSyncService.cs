using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Doctors.Services.Abstractions
{
    /// <summary>
    /// Contract for refreshing the cached doctors.
    /// </summary>
    public interface IDoctorsSyncService
    {
        Task<bool> ActualizeDoctors();
    }
}
