/*
 * Fetches patients from a list of their ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Patients.Services.Abstractions
{
    public interface IPatientsFetchService
    {
        Task FetchPatients(List<string> ids);
    }
}
