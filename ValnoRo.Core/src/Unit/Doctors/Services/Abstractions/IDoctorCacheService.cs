using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Doctors.DbViews;
using ValnoRo.Core.Unit.Doctors.Entities;

namespace ValnoRo.Core.Unit.Doctors.Services.Abstractions
{
    /// <summary>
    /// Contract for reading doctors from the local cache.
    /// </summary>
    public interface IDoctorCacheService
    {
        Task<List<DoctorInfoView>> GetDoctorsInfo();
        Task<List<DoctorEntity>> GetDoctors(List<string> ids);
    }
}
