/*
 * Saves a patient and returns a tried result that carries a string.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Patients.Models;

namespace ValnoRo.Core.Unit.Patients.Services.Abstractions
{
    public interface IPatientOperationService
    {
        Task<TryResult<string>> SavePatient(Patient patientData);
    }
}
