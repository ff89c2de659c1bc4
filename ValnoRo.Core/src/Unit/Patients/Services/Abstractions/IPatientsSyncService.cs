/*
 * Actualizes stored patients and returns a bool outcome.
 */
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Patients.Services.Abstractions
{
    public interface IPatientsSyncService
    {
        Task<bool> ActualizePatients();
    }
}
