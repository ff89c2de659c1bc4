using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Doctors.DbViews;
using ValnoRo.Core.Unit.Doctors.DTO;

namespace ValnoRo.Core.Unit.Doctors.API.Interfaces
{
    /// <summary>
    /// REST contract for doctors.
    /// </summary>
    public interface IDoctorsApiService
    {
        /// <summary>
        /// Searches doctors by query; count is the page size and page the page index.
        /// </summary>
        Task<TryApiResult<DoctorResponse>> AutocompleteDoctors(string query, int count, int page);
        /// <summary>
        /// Sends cached doctor info so the server can return updated doctors.
        /// </summary>
        Task<TryApiResult<DoctorResponse>> ActualizeDoctors(List<DoctorInfoView> doctorInfoViews);
        Task<TryApiResult<DoctorResponse>> GetDoctorsInfo(List<string> doctorIds);
    }
}
