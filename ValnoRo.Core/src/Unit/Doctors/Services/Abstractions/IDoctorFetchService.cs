using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Doctors.Services.Abstractions
{
    /// <summary>
    /// Contract for loading the given doctors from the server.
    /// </summary>
    public interface IDoctorFetchService
    {
        Task FetchDoctors(List<string> ids);
    }
}
