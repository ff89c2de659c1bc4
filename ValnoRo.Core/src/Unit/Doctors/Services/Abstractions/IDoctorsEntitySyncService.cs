using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Doctors.Entities;

namespace ValnoRo.Core.Unit.Doctors.Services.Abstractions
{
    /// <summary>
    /// Contract for writing synced doctors to the local database.
    /// </summary>
    public interface IDoctorsEntitySyncService
    {
        Task<List<DoctorEntity>> InsertOrUpdate(List<DoctorEntity> doctorEntities);
    }
}
